namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// PDF API以外での拡張エラーコード（TimestampException.ErrorCode の値）
    /// </summary>
    public static class AsdtstErrorCode
    {
        /// <summary>入力ファイルが開けない</summary>
        public const int INPUT_FILE_OPEN_ERROR = 20000;

        /// <summary>出力ファイルが開けない</summary>
        public const int OUTPUT_FILE_OPEN_ERROR = 20100;

        /// <summary>ハッシュ値の取得に失敗</summary>
        public const int HASH_CREATE_ERROR = 20200;

        /// <summary>タイムスタンプ秒制限の同期に失敗</summary>
        public const int SYNC_TS_ERROR = 20300;

        /// <summary>プロキシ設定に失敗</summary>
        public const int SET_PROXY_ERROR = 20400;

        /// <summary>パスワードの設定に失敗</summary>
        public const int PASSWORD_SET_ERROR = 20500;

        /// <summary>Basic認証のユーザ情報設定に失敗</summary>
        public const int SET_BASIC_AUTH_USER_ERROR = 20600;

        /// <summary>ライセンスファイル認証に失敗</summary>
        public const int SET_LICENSEFILE_ERROR = 20700;

        /// <summary>タイムスタンプ一覧の取得に失敗</summary>
        public const int GET_TS_LIST_ERROR = 20800;

        /// <summary>タイムスタンプレスポンスの設定に失敗</summary>
        public const int CREATE_RESPONSE_API_ERROR = 20900;
    }
}
