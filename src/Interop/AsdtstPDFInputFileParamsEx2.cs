/*
 * Two native handles: the opened input document, and the password handle whose contents
 * PdfPasswordManager changes between password rows.
 */
using System;
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// 入力ファイルに関わる情報
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTPDFInputFileParamsEx2
    {
        public IntPtr doc; /**< PDFドキュメント */
        public IntPtr password; /**< パスワード */
    }
}
