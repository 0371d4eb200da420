using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// PDF向け印影情報
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTPDFImprint
    {
        /**
         * 文書に印影を表示する形式
         * @~japanese
         * @details 文書に印影を表示する形式を設定します。
         * @~english
         * @details Set the format to display the imprint in the PDF document.
         */
        public int imprint_type;

        /**
         * 文書に印影を表示する際の透過度
         * @~japanese
         * @details 文書に印影を表示する際の透過度を設定します。
         * @~english
         * @details Set the transparency when displaying the imprint in the document.
         */
        public int tranceparency;

        /**
         * タイムスタンプ付与対象PDF内の付与位置指定
         * @~japanese
         * @details ページ番号を指定します。
         * @~english
         * @details Specifies the page number.
         */
        public int page;

        /**
         * 座標情報
         * @~japanese
         * @details 座標情報の詳細は構造体のメンバにて説明します。
         * @~english
         * @details Detailed information about the coordinate information is explained in the members of the structure.
         */
        public ASDTSTPDFDocPoint point;

        /**
         * 日付書式のフォーマットタイプ
         * @~japanese
         * @details 日付書式のフォーマットを設定します。
         * @details E_DATE_FORMAT_JAPAN_YMD_DOT : 日本書式nnnn.nn.nn
         * @details E_DATE_FORMAT_USA_MDY_SLASH : 米国書式nn/nn/nnnn
         * @details E_DATE_FORMAT_EUROPE_DMY_BOX : 欧州書式 nn nn nnnn
         * @details E_FORMAT_DATE_NONE			  : None
         * @~english
         * @details Set date format type.
         * @details E_DATE_FORMAT_JAPAN_YMD_DOT : Date format YYYY.MM.DD
         * @details E_DATE_FORMAT_USA_MDY_SLASH 	: America date format MM/DD/YYYY
         * @details E_DATE_FORMAT_EUROPE_DMY_BOX 	: Europe date format DD MM YYYY
         * @details E_FORMAT_DATE_NONE			  : None
         */
        public int date_format_no;

        /**
         * 日時書式のフォーマットタイプ
         * @~japanese
         * @details 日時書式のフォーマットタイプを設定します。
         * @details E_TIME_FORMAT_24H  : 24時間表示 hh:mm:ss jst
         * @details E_TIME_FORMAT_12H  : 12時間表示 hh:mm:ss am/pm jst
         * @details E_FORMAT_TIME_NONE : None
         * @~english
         * @details Set | time format | type.
         * @details E_TIME_FORMAT_24H  : 24 hours display hh:mm:ss jst
         * @details E_TIME_FORMAT_12H  : 12-hour display hh:mm:ss am/pm jst
         * @details E_FORMAT_TIME_NONE : None
         */
        public int time_format_no;

        /**
         * リンク付加
         * @~japanese
         * @details タイムスタンプトークンの真正性検証ページへのリンク付加の要否
         * @~english
         * @details Necessity of adding a link to authenticity verification page of the time stamp token
         */
        public int need_linkable;
    }
}
