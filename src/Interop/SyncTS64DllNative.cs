/*
 * P/Invoke declarations of SyncTS64.dll, which paces timestamp requests across processes. Only
 * public static extern methods belong here: Program hands every public static method of this class
 * to DllLoader, which looks each name up in the DLL's exports.
 */
using System;
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// SyncTS64.dll の関数定義
    /// </summary>
    public static class SyncTS64DllNative
    {
        private const string DllName = "SyncTS64.dll";

        /// <summary>同期コンテキストを作成（失敗時は IntPtr.Zero）</summary>
        [DllImport(DllName, CharSet = CharSet.Auto)]
        public static extern IntPtr TSCreateSyncContext(string label);

        /// <summary>前回の要求から規定の間隔が経過するまで待機（timeoutMilliseconds まで）</summary>
        [DllImport(DllName, CharSet = CharSet.Auto)]
        public static extern bool TSWaitForClearance(IntPtr context, int timeoutMilliseconds);

        /// <summary>タイムスタンプ要求時刻を保存</summary>
        [DllImport(DllName, CharSet = CharSet.Auto)]
        public static extern void TSSaveRequestTime(IntPtr context);

        /// <summary>同期コンテキストを解放</summary>
        [DllImport(DllName, CharSet = CharSet.Auto)]
        public static extern void TSReleaseSyncContext(IntPtr context);
    }
}
