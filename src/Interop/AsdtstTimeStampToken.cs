/*
 * Pointer and byte count for token data in native memory. Readers copy buf_len bytes starting at
 * buf, as TimestampTokenClient does.
 */
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// PDFに格納されているタイムスタンプトークンの生データ部を格納
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTTimeStampToken
    {
        public System.IntPtr buf; /**< asdtst_ts_verifyで実行した時には検証結果を含んだブロブデータを返却 */
        public uint buf_len; /**< タイムスタンプトークンのデータサイズを格納 */
    }
}
