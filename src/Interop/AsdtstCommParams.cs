using System;
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// PDF以外に通信を行う際の情報
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTCommParams
    {
        /**
         * @~japanese @brief タイムスタンプサーバのURL
         * @~english @brief Timestamp Server URL
         */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string address;

        /**
         * @~japanese @brief タイムアウト（秒単位）
         * @~english @brief Timeout (in seconds)
         */
        public uint comm_timeout;

        /**
         * @~japanese @brief proxy を ASDTSTACommProxy* として扱う場合に使用してください（本来はここにキャストを含む全機能を extern "C" に移動させるべきだが暫定処置）
         * @~english @brief Use when treating proxy as ASDTSTCommProxy * (Originally should move all functions including caste here to extern "C" but this is provisional measure)
         */
        public UInt64 proxy_dialog_parent;
    }
}
