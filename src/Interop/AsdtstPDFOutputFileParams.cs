/*
 * Output target for a PDF call: the opened output document handle and a temporary directory of up
 * to 256 characters. Sign sets only doc and leaves szTmpDir null.
 */
using System;
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// 出力ファイルに関わる情報
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTPDFOutputFileParams
    {
        public IntPtr doc; /**< PDFドキュメント */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szTmpDir; /**< オンメモリに処理できない場合かつ、locationTypeがE_NEW_FILEとE_FROM_INPUT_FILEの場合に使用する一時ファイルのディレクトリ。オンメモリで処理できる場合は使用されません。必要ない場合はNULLを入れてください。 */
    }
}
