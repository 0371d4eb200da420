/*
 * Same layout as ASDTSTPDFPassword but with 127-byte arrays, so longer passwords fit. The length
 * fields say how many bytes of each array are used.
 */
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// PDFファイルのパスワード格納向け
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTPDFPasswordEx2
    {
        [MarshalAs(UnmanagedType.ByValArray,SizeConst = 127)]
        public byte[] owner_password; /**< オーナーパスワード */
        public uint owner_password_len; /**< オーナーパスワードの長さ */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 127)]
        public byte[] user_password; /**< ユーザパスワード */
        public uint user_password_len; /**< ユーザパスワードの長さ */
    }
}
