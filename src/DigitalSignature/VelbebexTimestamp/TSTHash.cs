/*
 * Hashes a whole file with a named .NET algorithm and packs the digest with its algorithm OID into
 * an ASDTSTHashEx for a time-stamp request. Create reads the file, maps the name to an OID and
 * copies the digest into a 128-byte buffer. It then places a copy of the structure in unmanaged
 * memory, while Struct keeps the managed value. The unmanaged block is freed at most once, on
 * Dispose or finalization.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using PDFTimestampTypeA.Interop;

namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// TSTタイムスタンプリクエスト用のハッシュ値（ハンドルを隠蔽して Dispose() で破棄可能）
    /// </summary>
    internal class TSTHash : IDisposable
    {
        bool _disposed = false;

        private IntPtr _handle;

        /// <summary>
        /// ハッシュ構造体（外部からは読み取り専用）
        /// </summary>
        public ASDTSTHashEx Struct { get; private set; }

        private TSTHash(IntPtr handle, ASDTSTHashEx hash)
        {
            _handle = handle;
            Struct = hash;
        }

        public static TSTHash Create(string filePath, string algorithmName)
        {
            IntPtr handle = IntPtr.Zero;
            try
            {
                // The file is streamed through the hash, so a large PDF is not read into memory
                // all at once.
                var fileHash = ComputeFileHash(filePath, algorithmName);

                // For example, "SHA256" maps to 2.16.840.1.101.3.4.2.1; a name CryptoConfig does
                // not know gives null.
                var algorithmOID = CryptoConfig.MapNameToOID(algorithmName);

                var hash = new ASDTSTHashEx
                {
                    hashAlgorithmOid = algorithmOID,
                    hashedMessage = new byte[128],
                    hashedMessageLen = (uint)fileHash.Length,
                };
                // A SHA-256 digest fills the first 32 bytes and gives hashedMessageLen 32.
                // Standard digests up to SHA-512's 64 bytes fit within the 128-byte buffer.
                fileHash.CopyTo(hash.hashedMessage, 0);

                handle = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ASDTSTHashEx)));
                Marshal.StructureToPtr(hash, handle, false);

                return new TSTHash(handle, hash);
            }
            catch
            {
                if (handle != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(handle);
                }
                throw;
            }
        }

        /// <summary>
        /// 入力ファイルをハッシュ化する関数
        /// </summary>
        private static byte[] ComputeFileHash(string filePath, string algorithmName)
        {
            using (var hashAlgorithm = HashAlgorithm.Create(algorithmName))
            {
                // HashAlgorithm.Create returns null for a name it does not recognise, so an
                // unknown name fails here before the file is opened.
                if (hashAlgorithm == null)
                    throw new ArgumentException("無効なアルゴリズム名です: " + algorithmName);

                using (var stream = File.OpenRead(filePath))
                {
                    return hashAlgorithm.ComputeHash(stream);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (_handle != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_handle);
                _handle = IntPtr.Zero;
            }

            _disposed = true;
        }

        ~TSTHash()
        {
            Dispose(false);
        }
    }
}
