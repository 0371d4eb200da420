/*
 * Proxy setting for the PDF calls: the E_PROXY type as int, an address of up to 128 characters and
 * the credentials record inline. It differs from the BES form only by the extra pointer field.
 */
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// プロキシ設定を保持
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTUProxy
    {
        /** プロキシサーバの種別 (E_PROXYをキャストして設定) */
        public int type;

        /** プロキシサーバのアドレス (IPv4アドレス、もしくはドメイン名を格納してください。) */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string address;
        /** プロキシサーバへの接続情報 */
        public ASDTSTUProxyUser proxy_user;
        /// <summary>
        /// CreateNativeProxy always sets this to zero.
        /// </summary>
        public System.IntPtr proxy_dialog_parent;
    }
}
