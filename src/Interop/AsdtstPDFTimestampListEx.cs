/*
 * One node of the native timestamp list read from a PDF: next points to the following node or is
 * zero at the end, and token points at the raw token bytes. The nodes live in native memory owned
 * by the list handle. TimestampTokenClient copies them in with Marshal.PtrToStructure and reads
 * the token before that handle is released.
 */
using System;
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// PDF中から抽出されたタイムスタンプリスト
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTPDFTimeStampListEx
    {
        /**
             * @~japanese @brief 次のリスト
             * ※解析用の領域はプライベート扱い。中身は予告なく変更することがあります。
             * ASDTSTPDFTimestampListEx ベースのハンドル解放後に使用しないでください。
             * @~english @brief The next list 
             * ※The area for analysis is private. Contents may change without notice.
             * |ASDTSTPDFTimestampListEx|Do not use after base handle release.
             */
        public IntPtr next;

        /**
         * @~japanese @brief タイムスタンプトークンの生データ部
         * ※解析用の領域はプライベート扱い。中身は予告なく変更することがあります。
         * @~english @brief Raw data portion of time stamp token 
         * ※The area for analysis is private. Contents may change without notice.
         */
        public ASDTSTTimeStampToken token;

        /// <summary>
        /// Never read in managed code, but it must stay in place: removing it would shift the
        /// offsets of timezone, imprint and hash.
        /// </summary>
        private int verify_result; /**< @deprecated @~not-support-en @~japanese 検証結果 */

        /**
         * @~japanese @brief タイムゾーン情報
         * @~english @brief Time zone information
         */
        public ASDTSTAPPTimeZone timezone;

        /**
         * @~japanese @brief 印影情報
         * @~english @brief Imprint information
         */
        public ASDTSTPDFImprint imprint;

        /**
         * @~japanese @brief ハッシュ情報
         * @~english @brief Hash Information
         */
        public ASDTSTHashEx hash;
    }
}
