/*
 * Password record made of raw bytes. Each password sits in a 32-byte inline array with its used
 * length beside it, and turning text into bytes is left to whoever fills it.
 */
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// PDFファイルのパスワードを格納
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTPDFPassword
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] owner_password; /**< オーナーパスワード */
        public uint owner_password_len; /**< オーナーパスワードの長さ */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] user_password; /**< ユーザパスワード */
        public uint user_password_len; /**< ユーザパスワードの長さ */
    }
}
