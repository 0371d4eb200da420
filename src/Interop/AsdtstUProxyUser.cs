/*
 * PDF-side proxy credentials, with all three strings in 256-character inline buffers. The BES
 * ASDTSTProxyUser differs only in its 257-character password. CreateNativeProxy sets the dialog
 * flag to 0 and the domain to empty.
 */
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// プロキシサーバへの接続情報
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTUProxyUser
    {
        public int use_proxy_dialog; /** プロキシサーバへ接続時にプロキシユーザ名とプロキシパスワードを入力する確認ダイアログを表示する(TRUE)、しない(FALSE) */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string domain; /** プロキシサーバが属するWindowsドメイン */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string user; /** プロキシサーバへ接続時に送信するユーザ名 */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string password; /** プロキシサーバへ接続時に送信するパスワード */
    }
}
