/*
 * Loads a license file with a password through the native library and owns the resulting license
 * handle. The handle is released with ASDTSTFreeLicenseFile at most once, on Dispose or
 * finalization. Code 1 is the only case in which a wrapper is handed out.
 */
using System;
using System.Text;
using PDFTimestampTypeA.Interop;

namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// ASAD*のライセンスハンドル用ラッパー（ハンドルを隠蔽して Dispose() で破棄可能、参照名 licenseHandle）
    /// </summary>
    internal class VelbebexLicenseHandle : IDisposable
    {
        bool _disposed = false;
        private IntPtr _handle = IntPtr.Zero;
        public IntPtr Handle => _handle;
        private VelbebexLicenseHandle(IntPtr handle)
        {
            // A success code with a zero handle would throw from here and propagate out of
            // LoadLicenseFile.
            if (handle == IntPtr.Zero)
            {
                throw new ArgumentNullException("handle");
            }

            _handle = handle;
        }

        /// <summary>
        /// ライセンスファイルからハンドルを取得
        /// </summary>
        /// <param name="path"> 読み込みファイルパス </param>
        /// <param name="password"> 読み込みファイルのパスワード </param>
        /// <returns></returns>
        public static int LoadLicenseFile(string path, string password, out VelbebexLicenseHandle velbebexLicense)
        {
            // The password is sent as UTF-8 bytes with their byte count, not their character
            // count. An all-ASCII password of 4 characters gives 4 bytes, while non-ASCII
            // characters take more. A null password makes GetBytes throw ArgumentNullException.
            byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
            IntPtr handle;
            var code = AsdtstDllNative.ASDTSTLoadLicenseFile(path, passwordBytes, passwordBytes.Length, out handle);
            if (code == AsdtstResult.ASDTST_RESULT_SUCCESS)
            {
                velbebexLicense = new VelbebexLicenseHandle(handle);
                return code;
            }

            //オブジェクト作成キャンセル
            velbebexLicense = null;

            // Frees a handle the native call may have returned even though the code shows failure.
            if (handle != IntPtr.Zero)
            {
                AsdtstDllNative.ASDTSTFreeLicenseFile(handle);
            }
            return code;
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
                AsdtstDllNative.ASDTSTFreeLicenseFile(_handle);
                _handle = IntPtr.Zero;
            }

            _disposed = true;
        }

        ~VelbebexLicenseHandle()
        { 
            Dispose(false);
        }
    }
}
