namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// ASDTSTGetLastCommError が返す通信エラーコード
    /// </summary>
    public static class AsmError
    {
        /// <summary>通信異常なし</summary>
        public const int ASM_OK = 0;

        /// <summary>通信時のタイムアウト</summary>
        public const int ASM_ERR_TIME_EXCEEDED = 10;

        /// <summary>サーバ名の名前解決に失敗</summary>
        public const int ASM_ERR_NAME_RESOLUTION = 11;

        /// <summary>サーバへの接続が拒否された</summary>
        public const int ASM_ERR_CONNECTION_REFUSED = 12;
    }
}
