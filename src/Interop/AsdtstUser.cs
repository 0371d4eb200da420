/*
 * Credentials for Basic authentication. SetBasicAuthUser fills it with use_dialog 0 and passes it
 * by ref to ASDTSTSetUser. The user fits in 256 characters and the password in 257.
 */
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// ユーザ情報を伝達
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTUser
    {
        public int use_dialog;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string user;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]
        public string password;

    }
}
