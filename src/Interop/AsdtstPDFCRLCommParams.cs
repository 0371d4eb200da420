/*
 * CRL retrieval settings. Sign fills the timeout from RequestTimeout as int and the proxy from the
 * same handle as the timestamp request.
 */
using System;
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// CRL処理のための通信設定
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTPDFCRLCommParams
    {
        public int comm_timeout; /**< 通信タイムアウト値 [秒]*/
        public IntPtr proxy; /**< プロキシ設定 */
    }
}
