namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// 日時書式のフォーマットを指定
    /// </summary>
    public enum E_TIME_FORMAT
    {
        /**
         * @~japanese @brief 24時間表記hh:mm:ss jst
         * @~english @brief 24 hours hh:mm:ss jst
         */
        E_TIME_FORMAT_24H,

        /**
         * @~japanese @brief 12時間表記hh:mm:ss am/pm jst
         * @~english @brief 12-hour notation hh:mm:ss am/pm jst
         */
        E_TIME_FORMAT_12H,

        /**
         * @~japanese @brief タイムスタンプ付与なし
         * @~english @brief None
         */
        E_TIME_FORMAT_NONE
    }
}
