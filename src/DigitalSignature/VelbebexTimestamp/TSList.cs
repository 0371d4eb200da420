/*
 * Asks the native PDF library for the list of time stamps in an open document and owns the
 * returned head node until Dispose. Dispose calls ASDTSTPDFFreeTimeStampListEx on that node at
 * most once. The caller keeps ownership of the document and password wrappers, which must not be
 * disposed while Create runs.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using PDFTimestampTypeA.Interop;

namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// アマノのタイムスタンプ検証関数用のヘッダー引数用ラッパー（ハンドルを隠蔽して Dispose() で破棄可能）
    /// </summary>
    internal class TSList : IDisposable
    {
        bool _disposed = false;

        private ASDTSTPDFTimeStampListEx _headNode;

        public ASDTSTPDFTimeStampListEx HeadNode => _headNode;

        private TSList(ASDTSTPDFTimeStampListEx headNode)
        {
            _headNode = headNode;
        }

        /// <summary>
        /// タイムスタンプのリストを取得して、Disposableへ出力
        /// </summary>
        public static int Create(VelbebexPdfHandle pdfHandle, PdfPasswordHandle passwordHandle, out TSList tsList)
        {
            //入力用パラメータ
            var inputParams = new ASDTSTPDFInputFileParamsEx2()
            {
                doc = pdfHandle.Handle,
                password = passwordHandle != null ? passwordHandle.Handle : IntPtr.Zero,
            };

            //出力用パラメータ
            ASDTSTPDFTimeStampListEx headNode = default(ASDTSTPDFTimeStampListEx);

            // The head node is passed as a zeroed default and filled in place through ref. A null
            // passwordHandle sends a zero password pointer.
            var code = AsdtstpdflibwDllNative.ASDTSTPDFGetTimeStampListEx2(
                ref inputParams, ref headNode);
            // Only code 1 yields a wrapper; otherwise tsList is null and the native code is
            // returned for the caller to report.
            if (code == AsdtstResult.ASDTST_RESULT_SUCCESS)
            {
                tsList = new TSList(headNode);
                return code;
            }

            //連結リストの作成に失敗した場合破棄
            tsList = null;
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

            // The node is passed by ref so the native free can update the stored value. This also
            // runs from the finalizer.
            AsdtstpdflibwDllNative.ASDTSTPDFFreeTimeStampListEx(ref _headNode);

            _disposed = true;
        }

        ~TSList()
        {
            Dispose(false);
        }
    }
}
