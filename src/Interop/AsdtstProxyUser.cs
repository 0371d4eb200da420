/*
 * BES-side proxy credentials with inline strings of 256 characters for domain and user and 257 for
 * password. CreateBesNativeProxy fills it with dialog flag 0, an empty domain, and the configured
 * user and password, or empty strings when no proxy is used.
 */
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// プロキシサーバへの接続情報(BES向け)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTProxyUser
    {
        public int use_proxy_dialog; /** プロキシサーバへ接続時にプロキシユーザ名とプロキシパスワードを入力する確認ダイアログを表示する(TRUE)、しない(FALSE) */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string domain; /** プロキシサーバが属するWindowsドメイン */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string user; /** プロキシサーバへ接続時に送信するユーザ名 */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]
        public string password; /** プロキシサーバへ接続時に送信するパスワード */
    }
}
