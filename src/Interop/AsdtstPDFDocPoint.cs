using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// PDF向け印影配置座標
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTPDFDocPoint
    {
        /**
           * 座標の単位
           * @~japanese
           * @details 指定可能な値は、以下を使用してください。
           * @li E_COORD_UNIT_MILLI_METER ミリメートル単位
           * @li E_COORD_UNIT_POINT ポイント単位
           * @li E_COORD_UNIT_RELATIVE_RATE 相対位置の割合（百分率）
           * @~english
           * @details Use the following as a specifiable value.
           * @li E_COORD_UNIT_MILLI_METER 	millimeter
           * @li E_COORD_UNIT_POINT 			point
           * @li E_COORD_UNIT_RELATIVE_RATE relative percentage (0-100)
           */
        public uint unit;

        /**
         * 座標の基準点
         * @~japanese
         * @details 指定可能な値は、以下を使用してください。
         * @li E_COORD_ORIGIN_TOP_LEFT PDFドキュメントの左上基準
         * @li E_COORD_ORIGIN_BOTTOM_LEFT PDFドキュメントの左下基準
         * @li E_COORD_ORIGIN_TOP_RIGHT PDFドキュメントの右上基準
         * @li E_COORD_ORIGIN_BOTTOM_RIGHT PDFドキュメントの右下基準
         * @li E_COORD_ORIGIN_TOP_CENTER PDFドキュメントの中央上基準
         * @li E_COORD_ORIGIN_BOTTOM_CENTER PDFドキュメントの中央下基準
         * @li E_COORD_ORIGIN_MIDDLE_LEFT PDFドキュメントの左中央基準
         * @li E_COORD_ORIGIN_MIDDLE_RIGHT PDFドキュメントの右中央基準
         * @li E_COORD_ORIGIN_MIDDLE_CENTER PDFドキュメントの中央基準
         * @~english
         * @details Use the following as the specifiable value.
         * @li E_COORD_ORIGIN_TOP_LEFT				the origin of the PDF document in the upper left
         * @li E_COORD_ORIGIN_BOTTOM_LEFT			the origin of the PDF document in the bottom left
         * @li E_COORD_ORIGIN_TOP_RIGHT				the origin of the PDF document in the upper right
         * @li E_COORD_ORIGIN_BOTTOM_RIGHT 			the origin of the PDF document in the bottom right
         * @li E_COORD_ORIGIN_TOP_CENTER 			the origin of the PDF document in the center upper
         * @li E_COORD_ORIGIN_BOTTOM_CENTER 		the origin of the PDF document in the center of the bottom
         * @li E_COORD_ORIGIN_MIDDLE_LEFT 			the origin of the PDF document in the center left
         * @li E_COORD_ORIGIN_MIDDLE_RIGHT 			the origin of the PDF document in the center right
         * @li E_COORD_ORIGIN_MIDDLE_CENTER 		the origin of the PDF document center
         */
        public int origin_type;

        /**
         * 座標のX座標
         * @~japanese
         * @details 文書左端からX座標までの距離が指し示されます。
         * @~english
         * @details It indicates the distance to x coordinates from the left edge of the PDF document.
         */
        public uint x;

        /**
         * 座標のY座標
         * @~japanese
         * @details 文書下端からY座標までの距離が指し示されます。
         * @~english
         * @details It indicates the distance to the Y coordinates from the bottom of the PDF document.
         */
        public uint y;
    }
}
