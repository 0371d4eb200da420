namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// PDF向け印影で扱う単位
    /// </summary>
    public enum E_COORD_UNIT
    {
        /**
         * @~japanese @brief ミリメートル単位
         * @~english @brief millimeter
         */
        E_COORD_UNIT_MILLI_METER,

        /**
         * @~japanese @brief ポイント単位
         * @~english @brief point
         */
        E_COORD_UNIT_POINT,

        /**
         * @~japanese @brief 相対位置の割合（百分率）
         * @~english @brief relative percentage (0-100)
         */
        E_COORD_UNIT_RELATIVE_RATE
    }
}
