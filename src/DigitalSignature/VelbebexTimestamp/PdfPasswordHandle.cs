/*
 * Builds the owner and user password structure for native PDF calls in unmanaged memory and keeps
 * it there until Dispose. Create fills an ASDTSTPDFPasswordEx2 with fixed-size ASCII buffers and
 * copies it into a block from AllocHGlobal. Update rewrites that same block, so the pointer in
 * Handle stays valid for callers already holding it. The managed copy in _password is kept so that
 * Update can start from it.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using PDFTimestampTypeA.Interop;

namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// PDFパスワードのポインタ用ラッパー
    /// </summary>
    internal class PdfPasswordHandle : IDisposable
    {
        bool _disposed = false;

        private ASDTSTPDFPasswordEx2 _password;

        private IntPtr _handle;
        public IntPtr Handle => _handle;

        private PdfPasswordHandle(ASDTSTPDFPasswordEx2 password, IntPtr handle)
        {
            _password = password;
            _handle = handle;
        }

        /// <summary>
        /// パスワードのハンドルを生成
        /// </summary>
        /// <remarks>
        /// string型をASCII(バイト)化しバッファへコピー、PDFPasswordの文字列長はstring型の文字数(最大127)
        /// </remarks>
        public static PdfPasswordHandle Create(string ownerPassword, string userPassword)
        {
            // Each length is the string's character count, at most the 127 bytes the buffer keeps,
            // and a null password gives length 0 and an all-zero buffer. For example, "abc" gives
            // length 3 and a 127-byte buffer starting with bytes 61 62 63 followed by zeros.
            var password = new ASDTSTPDFPasswordEx2
            {
                owner_password = PasswordToBytes(ownerPassword),
                owner_password_len = (uint)Math.Min(ownerPassword?.Length ?? 0, 127),
                user_password = PasswordToBytes(userPassword),
                user_password_len = (uint)Math.Min(userPassword?.Length ?? 0, 127),
            };

            IntPtr handle = IntPtr.Zero;
            try
            {
                handle = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ASDTSTPDFPasswordEx2)));
                // false means no old contents are released first, because the block is newly
                // allocated.
                Marshal.StructureToPtr(password, handle, false);
            }
            catch
            {
                if (handle != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(handle);
                }
                throw;
            }

            return new PdfPasswordHandle(password, handle);
        }

        /// <summary>
        /// パスワードのハンドルを更新
        /// </summary>
        public void Update(string ownerPassword, string userPassword)
        {
            var password = _password;
            password.owner_password = PasswordToBytes(ownerPassword);
            password.owner_password_len = (uint)Math.Min(ownerPassword?.Length ?? 0, 127);
            password.user_password = PasswordToBytes(userPassword);
            password.user_password_len = (uint)Math.Min(userPassword?.Length ?? 0, 127);
            // The structure is edited as a local and stored back. The unmanaged block is then
            // rewritten in place, so Handle does not change.
            _password = password;

            //ハンドル書き換え
            Marshal.StructureToPtr(_password, _handle, false);
        }

        /// <summary>
        /// パスワード文字列をバイト配列のバッファへコピー
        /// </summary>
        private static byte[] PasswordToBytes(string password)
        {
            // バッファ長は127バイト
            const int MaxLength = 128 - 1;
            // The buffer is 127 zeroed bytes: longer passwords are cut to their first 127 bytes,
            // and shorter ones are padded with zeros. Encoding.ASCII turns any non-ASCII character
            // into a '?' byte.
            byte[] bytes = new byte[MaxLength];

            if (!string.IsNullOrEmpty(password))
            {
                // PDFライブラリ動作保証のためASCII固定
                byte[] src = Encoding.ASCII.GetBytes(password);
                Buffer.BlockCopy(src, 0, bytes, 0, Math.Min(bytes.Length, src.Length));
            }

            return bytes;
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
                // Freeing the block invalidates any pointer already taken from Handle.
                Marshal.FreeHGlobal(_handle);
                _handle = IntPtr.Zero;
            }

            _disposed = true;
        }

        ~PdfPasswordHandle()
        {
            Dispose(false);
        }
    }
}
