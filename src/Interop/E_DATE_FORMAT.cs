namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// 日付書式のフォーマットを指定
    /// </summary>
    public enum E_DATE_FORMAT
    {
        /**
         * @~japanese @brief 日本書式nnnn.nn.nn
         * @~english @brief Date format YYYY.MM.DD
         */
        E_DATE_FORMAT_JAPAN_YMD_DOT,

        /**
         * @~japanese @brief 米国書式nn/nn/nnnn
         * @~english @brief America date format MM/DD/YYYY
         */
        E_DATE_FORMAT_USA_MDY_SLASH,

        /**
         * @~japanese @brief 欧州書式 nn.nn.nnnn
         * @~english @brief Europe date format DD.MM.YYYY
         */
        E_DATE_FORMAT_EUROPE_DMY_DOT,

        /**
         * @~japanese @brief タイムスタンプ付与なし
         * @~english @brief None
         */
        E_DATE_FORMAT_NONE
    }
}
