/*
 * P/Invoke declarations of asdtstpdflibw.dll, the PDF timestamp library. Only public static extern
 * methods belong here: Program hands every public static method of this class to DllLoader, which
 * looks each name up in the DLL's exports.
 */
using System;
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// asdtstpdflibw.dll の関数定義
    /// </summary>
    public static class AsdtstpdflibwDllNative
    {
        private const string DllName = "asdtstpdflibw.dll";

        /// <summary>PDFにタイムスタンプを付与</summary>
        [DllImport(DllName, CharSet = CharSet.Auto)]
        public static extern int ASDTSTPDFCreateTimeStampEx4(E_GENERATION_MODE mode, ref ASDTSTPDFCreationParamsEx4 param, out int handle, IntPtr reserved);

        /// <summary>PDFに有効期間延長タイムスタンプを付与</summary>
        [DllImport(DllName, CharSet = CharSet.Auto)]
        public static extern int ASDTSTPDFCreateLTVTimeStampEx2(E_GENERATION_MODE mode, ref ASDTSTPDFLTVCreationParamsEx param, out int handle, IntPtr reserved);

        /// <summary>PDFドキュメントを開く</summary>
        [DllImport(DllName, CharSet = CharSet.Auto)]
        public static extern int ASDTSTPDFDocOpenFile(string path, uint access, out IntPtr handle);

        /// <summary>PDFドキュメントを閉じる</summary>
        [DllImport(DllName, CharSet = CharSet.Auto)]
        public static extern void ASDTSTPDFDocClose(IntPtr handle);

        /// <summary>PDF内のタイムスタンプ一覧を取得</summary>
        [DllImport(DllName, CharSet = CharSet.Auto)]
        public static extern int ASDTSTPDFGetTimeStampListEx2(ref ASDTSTPDFInputFileParamsEx2 input, ref ASDTSTPDFTimeStampListEx head);

        /// <summary>タイムスタンプ一覧を解放</summary>
        [DllImport(DllName, CharSet = CharSet.Auto)]
        public static extern void ASDTSTPDFFreeTimeStampListEx(ref ASDTSTPDFTimeStampListEx head);
    }
}
