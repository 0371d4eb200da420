/*
 * P/Invoke declarations of asdtst.dll, the timestamp token library. Only public static extern
 * methods belong here: Program hands every public static method of this class to DllLoader, which
 * looks each name up in the DLL's exports.
 */
using System;
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// asdtst.dll の関数定義
    /// </summary>
    public static class AsdtstDllNative
    {
        private const string DllName = "asdtst.dll";

        /// <summary>Basic認証のユーザ情報を設定</summary>
        [DllImport(DllName, CharSet = CharSet.Auto)]
        public static extern int ASDTSTSetUser(ref ASDTSTUser user);

        /// <summary>プロキシを設定</summary>
        [DllImport(DllName, CharSet = CharSet.Auto)]
        public static extern int ASDTSTSetProxy(ref ASDTSTProxy proxy);

        /// <summary>ライセンスファイルを使ってタイムスタンプトークンを取得</summary>
        [DllImport(DllName, CharSet = CharSet.Auto)]
        public static extern int ASDTSTCreateTimeStampTokenEx(IntPtr license, ref ASDTSTCommParams comm, ref ASDTSTTimeStampRequestEx request, ref ASDTSTTimeStampResponse response);

        /// <summary>Basic認証でRFC3161のタイムスタンプトークンを取得</summary>
        [DllImport(DllName, CharSet = CharSet.Auto)]
        public static extern int ASDTSTHTTP3161CreateTimeStampToken(ref ASDTSTCommParams comm, ref ASDTSTTimeStampRequestEx request, ref ASDTSTTimeStampResponse response);

        /// <summary>最後の通信エラーコードを取得</summary>
        [DllImport(DllName, CharSet = CharSet.Auto)]
        public static extern int ASDTSTGetLastCommError();

        /// <summary>ライセンスファイルを読み込む</summary>
        [DllImport(DllName, CharSet = CharSet.Auto)]
        public static extern int ASDTSTLoadLicenseFile(string path, byte[] password, int length, out IntPtr handle);

        /// <summary>ライセンスファイルのハンドルを解放</summary>
        [DllImport(DllName, CharSet = CharSet.Auto)]
        public static extern void ASDTSTFreeLicenseFile(IntPtr handle);
    }
}
