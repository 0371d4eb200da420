/*
 * Opens a PDF through the native library and owns the document handle it returns, closing it at
 * most once on Dispose or finalization. GetInputHandle and GetOutputHandle choose read or write
 * access and share OpenFile. OpenFile returns the native code and hands out a wrapper only when
 * that code is 1.
 */
using System;
using PDFTimestampTypeA.Interop;

namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// ASADocのPDF構造体用ラッパー（ハンドルを隠蔽して Dispose() で破棄可能、参照名 pdfHandle）
    /// </summary>
    internal class VelbebexPdfHandle : IDisposable
    {
        bool _disposed = false;
        private IntPtr _handle;
        /// <summary>
        /// This is the raw pointer for native calls; it becomes zero after Dispose.
        /// </summary>
        public IntPtr Handle => _handle;
        private VelbebexPdfHandle(IntPtr handle)
        {
            _handle = handle;
        }

        /// <summary>
        /// 入力用ファイルオブジェクトを返す
        /// </summary>
        public static int GetInputHandle(string path, out VelbebexPdfHandle velbebexPdf)
        {
            return OpenFile(path, E_FILE_ACCESS_MODE.READ, out velbebexPdf);
        }

        /// <summary>
        /// 出力用ファイルオブジェクトを返す
        /// </summary>
        public static int GetOutputHandle(string path, bool overwrite, out VelbebexPdfHandle velbebexPdf)
        {
            var access = E_FILE_ACCESS_MODE.WRITE;
            if (overwrite)
            {
                // The flags are combined with OR, so an overwriting output passes WRITE and
                // OVER_WRITE together.
                access |= E_FILE_ACCESS_MODE.OVER_WRITE;
            }

            return OpenFile(path, access, out velbebexPdf);
        }

        private static int OpenFile(string path, E_FILE_ACCESS_MODE access, out VelbebexPdfHandle velbebexPdf)
        {
            IntPtr handle;
            var code = AsdtstpdflibwDllNative.ASDTSTPDFDocOpenFile(path, (uint)access, out handle);
            // Only 1 counts as success; any other code leaves velbebexPdf null, so callers must check
            // the returned code before using the wrapper.
            if (code == AsdtstResult.ASDTST_RESULT_SUCCESS)
            {
                velbebexPdf = new VelbebexPdfHandle(handle);
                return code;
            }

            //オブジェクト設定をキャンセル
            velbebexPdf = null;

            // The native call may have written a handle even on failure; closing it here keeps it
            // from leaking.
            if (handle != IntPtr.Zero)
            {
                AsdtstpdflibwDllNative.ASDTSTPDFDocClose(handle);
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
                // This also runs from the finalizer, on the finalizer thread, when Dispose was
                // never called.
                AsdtstpdflibwDllNative.ASDTSTPDFDocClose(_handle);
                _handle = IntPtr.Zero;
            }

            _disposed = true;
        }

        ~VelbebexPdfHandle()
        {
            Dispose(false);
        }
    }
}
