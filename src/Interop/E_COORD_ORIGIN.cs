namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// PDF向け印影の配置情報を管理
    /// </summary>
    public enum E_COORD_ORIGIN
    {
        /**
         * @~japanese @brief PDFドキュメントの左上基準
         * @~english @brief the origin of the PDF document in the upper left
         */
        E_COORD_ORIGIN_TOP_LEFT,

        /**
         * @~japanese @brief PDFドキュメントの左下基準
         * @~english @brief the origin of the PDF document in the bottom left
         */
        E_COORD_ORIGIN_BOTTOM_LEFT,

        /**
         * @~japanese @brief PDFドキュメントの右上基準
         * @~english @brief the origin of the PDF document in the upper right
         */
        E_COORD_ORIGIN_TOP_RIGHT,

        /**
         * @~japanese @brief PDFドキュメントの右下基準
         * @~english @brief the origin of the PDF document in the bottom right
         */
        E_COORD_ORIGIN_BOTTOM_RIGHT,

        /**
         * @~japanese @brief PDFドキュメントの中央上基準
         * @~english @brief the origin of the PDF document in the center upper
         */
        E_COORD_ORIGIN_TOP_CENTER,

        /**
         * @~japanese @brief PDFドキュメントの中央下基準
         * @~english @brief the origin of the PDF document in the center of the bottom
         */
        E_COORD_ORIGIN_BOTTOM_CENTER,

        /**
         * @~japanese @brief PDFドキュメントの左中央基準
         * @~english @brief the origin of the PDF document in the center left
         */
        E_COORD_ORIGIN_MIDDLE_LEFT,

        /**
         * @~japanese @brief PDFドキュメントの右中央基準
         * @~english @brief the origin of the PDF document in the center right
         */
        E_COORD_ORIGIN_MIDDLE_RIGHT,

        /**
         * @~japanese @brief PDFドキュメントの中央基準
         * @~english @brief the origin of the PDF document center
         */
        E_COORD_ORIGIN_MIDDLE_CENTER
    }
}
