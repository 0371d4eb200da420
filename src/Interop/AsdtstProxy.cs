using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// プロキシ設定を保持（BES向け）
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTProxy
    {
        /** プロキシサーバの種別 (E_PROXYをキャストして設定) */
        public int type;

        /** プロキシサーバのアドレス (IPv4アドレス、もしくはドメイン名を格納してください。) */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string address;
        /** プロキシサーバへの接続情報 */
        public ASDTSTProxyUser proxy_user;
    }
}
