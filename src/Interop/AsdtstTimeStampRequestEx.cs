/*
 * Request data for a BES stamp. The hash is embedded as a whole ASDTSTHashEx, so this struct
 * carries its 128-character OID and 128-byte digest buffers inline, followed by a policy OID of up
 * to 128 characters and two int flags.
 */
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// タイムスタンプ要求のリクエスト生成に用いる情報(BES向け)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTTimeStampRequestEx
    {
        public ASDTSTHashEx hash; /** hash algorithm and hashedData set */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string reqPolicyOid; /** タイムスタンプ要求のOID。基本的にはNULL文字を指定 */
        public int certReq; /** TSA証明書要求情報 0:不要 1:要求 */
        public int nonceReq; /** Nonce要求情報 0:不要 1:要求。
                                      *   TSP では [RFC 3161]Ch2.4.1 Request Format 要求情報
                                      *   HTTP では [RFC 3161]Ch3.1 Pending Response
                                      */
    }
}
