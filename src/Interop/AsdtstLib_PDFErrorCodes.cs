namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// PDFを扱う際のエラー
    /// </summary>
    public enum AsdtstLib_PDFErrorCodes
    {
        /// @~japanese PDFライブラリで使用する文字列のエンコードが不正
        PDF_UTF8_CODING_ERROR = 1,
        /// @~japanese ハンドルが不正
        PDF_HANDLE_ERROR = 2,
        /// @~japanese PDFパスワードハンドルが不正
        PDF_PASSWORD_HANDLE_ERROR = 3,
        /// @~japanese PDFバッファハンドルが不正
        PDF_BUFFER_HANDLE_ERROR = 4,
        /// @~japanese PDF通信ハンドルが不正
        PDF_COMM_HANDLE_ERROR = 5,
        /// @~japanese PDFCOMM CRLハンドルが不正
        PDF_CRLCOMM_HANDLE_ERROR = 6,
        /// @~japanese PDF入力ファイルハンドルが不正
        PDF_INPUTPARAMS_HANDLE_ERROR = 7,
        /// @~japanese PDF出力ファイルハンドルが不正
        PDF_OUTPUTPARAMS_HANDLE_ERROR = 8,
        /// @~japanese ライセンスファイルハンドルが不正
        PDF_LICENSE_HANDLE_ERROR = 9,
        /// @~japanese 作成用パラメータハンドルが不正
        PDF_CREATION_PARAMS_HANDLE_ERROR = 10,
        /// @~japanese タイムスタンプリストハンドルが不正
        PDF_TIMESTAMPLIST_HANDLE_ERROR = 11,
        /// @~japanese タイムスタンプ延長リストハンドルが不正
        PDF_TIMESTAMPEXTLIST_HANDLE_ERROR = 12,
        /// @~japanese タイムスタンプリストハンドルが不正
        PDF_TIMESTAMPLIST_HANDLE_ERROR_EX = 13,
        /// @~japanese タイムスタンプ延長リストハンドルが不正
        PDF_TIMESTAMPEXTLIST_HANDLE_ERROR_EX = 14,
        /// @~japanese タイムゾーンが不正
        PDF_APP_TIMEZONE_INVALID_ERROR = 15,
        /// @~japanese 入力ファイルパラメータNULL
        PDF_INPUT_PDF_PARAMS_NULL_ERROR = 16,
        /// @~japanese 出力ファイルパラメータNULL
        PDF_OUTPUT_PDF_PARAMS_NULL_ERROR = 17,
        /// @~japanese CRL処理パラメータNULL
        PDF_CRLCOMM_PARAMS_NULL_ERROR = 18,
        /// @~japanese PDFが壊れている
        PDF_TRUNCATED_FILE_ERROR = 19,
        /// @~japanese 暗号化されていない
        PDF_ENCRYPT_NONE_ERROR = 20,
        /// @~japanese 未知の暗号化
        PDF_ENCRYPT_UNKNOWN_ERROR = 21,
        /// @~japanese ユーザ/オーナーパスワードが空
        PDF_ENCRYPT_PASSWORD_BLANK_ERROR = 22,
        /// @~japanese パスワードが異なる
        PDF_INCORRECT_PASSWORD = 23,
        /// @~japanese 拡張子がPDFではない
        PDF_INPUT_FILE_OPEN_ERROR = 24
    }
}
