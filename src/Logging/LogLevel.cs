namespace PDFTimestampTypeA.Logging
{
    /// <summary>
    /// ログレベル（値が大きいほど詳細。Threshold より大きいレベルは出力しない）
    /// </summary>
    public enum LogLevel
    {
        /// <summary>エラー</summary>
        Error = 0,

        /// <summary>警告</summary>
        Warning = 1,

        /// <summary>情報</summary>
        Info = 2,

        /// <summary>デバッグ</summary>
        Debug = 3,
    }
}
