/*
 * Reply to a BES or T stamp request: the token as pointer and length, a numeric status, failure
 * bits, and a status text in a 79-character inline buffer.
 */
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// BESやT付与のレスポンスを格納
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTTimeStampResponse
    {

        public ASDTSTTimeStampToken token; /**< タイムスタンプトークンの生データ部分を格納（timestampToken） */
        public uint status; /**< ステータスを格納 */
        public uint fail_info; /**< 失敗時の情報を示すビット列 */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 79)]
        public string statusString; /**< tsp で 格納される PKIFreeText */
    }
}
