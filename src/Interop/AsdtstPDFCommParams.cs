/*
 * Request settings for the PDF calls. Sign fills address from TimestampServerURL, comm_timeout
 * from RequestTimeout cast to uint, and proxy from the ProxyHandle.
 */
using System;
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// 通信関連のPDF向け情報
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTPDFCommParams
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string address; /**< タイムスタンプサーバのURL */
        public uint comm_timeout; /**< 通信タイムアウト値 [秒] */
        public IntPtr proxy; /**< プロキシ設定 */
    }
}
