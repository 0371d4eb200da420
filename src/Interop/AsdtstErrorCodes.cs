/*
 * Numeric results returned by the native library. Success is ASDTST_NOERROR with the value 1, not
 * 0, so every check in LTVClient and TimestampTokenClient compares against 1, and the -1 that Sign
 * starts with never counts as success. The values fall in bands: 1000s for connection and
 * response, 1200s for Basic authentication, 1300 for license data, and 3000s for document,
 * certificate, hash and policy checks. IsRetry lists every member, so only numbers outside this
 * enum are retried. Sign treats 3002 and 3003 as success.
 */
namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// エラー時の分類
    /// </summary>
    public enum AsdtstErrorCodes
    {
        /// <summary>
        /// 正常
        /// </summary>
        ASDTST_NOERROR = 1,
        /// <summary>
        /// タイムスタンプサーバへの接続失敗。ネットワーク関連をご確認ください
        /// </summary>
        ASDTST_CONN_FAILED = 1002,
        /// <summary>
        /// リクエスト要求に対しレスポンスとしてタイムスタンプを取得できなかった
        /// </summary>
        ASDTST_NOTHING_DATA = 1003,
        /// <summary>
        /// レスポンスのデータから目的のデータを取得できなかった
        /// </summary>
        ASDTST_CAST_ERROR = 1006,
        /// <summary>
        /// Basic認証ユーザの認証失敗
        /// </summary>
        ASDTST_BASIC_AUTH_ERROR = 1201,
        /// <summary>
        /// Never retried by IsRetry, like its neighbours. Every member has an explicit value that
        /// is compared against raw native results, so gaps such as the missing 1203 must not be
        /// closed by renumbering.
        /// </summary>
        ASDTST_BASIC_AUTH_USER_ERROR = 1202,
        /// <summary>
        /// Basic認証ユーザの情報が認可ユーザとして登録されていない
        /// </summary>
        ASDTST_NOT_BASIC_AUTH_HEADER = 1204,
        /// <summary>
        /// ライセンスファイル内に格納されている情報なし
        /// </summary>
        ASDTST_NOT_EXIST_INFO = 1300,
        /// <summary>
        /// PDF内に存在するトレーラ位置を示す「startxref」が見つからず、「startxref」が見つからない形式のファイルへの電子署名付与は禁止されております。
        /// 恐れ入りますが、ファイルの出力手段を変更してください
        /// </summary>
        ASDTST_FIND_XREF_FAILED = 3002,
        /// <summary>
        /// PDF内に存在するトレーラ位置を示す「startxref」が見つからず、「startxref」が見つからない形式のファイルへの電子署名付与は禁止されております。
        /// </summary>
        ASDTST_FIND_XREF_FAILED_EX = 3003,
        /// <summary>
        /// タイムスタンプ付与対象ドキュメントのハッシュ値不一致
        /// </summary>
        ASDTST_NOT_CONSIST_HASH = 3050,
        /// <summary>
        /// CRLの検証失敗
        /// </summary>
        ASDTST_VERIFY_CRL_FAILED = 3054,
        /// <summary>
        /// OTSPによるCRL取得失敗
        /// </summary>
        ASDTST_VERIFY_CRL_FAILED_GET_OTSP_CRL = 3055,
        /// <summary>
        /// タイムスタンプ共通電子署名のハッシュ値が不正
        /// </summary>
        ASDTST_NOT_VALID_CADES_HASH = 3100,
        /// <summary>
        /// タイムスタンプを構成するアルゴリズムが未知
        /// </summary>
        ASDTST_UNKOWN_ALGORITHM = 3101,
        /// <summary>
        /// 存在しない証明書フィールドを解析
        /// </summary>
        ASDTST_NOT_PARSE_CERT_FIELD = 3102,
        /// <summary>
        /// 存在しない署名プロパティフィールドを解析
        /// </summary>
        ASDTST_NOT_PARSE_SPROPS_FIELD = 3103,
        /// <summary>
        /// 未実装のフィールドを解析
        /// </summary>
        ASDTST_NOT_SUPPORT_PARSE_FIELD = 3104,
        /// <summary>
        /// CMS形式署名込みタイムスタンプトークンにおいて、検証に必要な情報無し
        /// </summary>
        ASDTST_NOT_EXIST_VERIFY_INFO = 3105,
        /// <summary>
        /// タイムスタンプに含まれるハッシュアルゴリズムが壊れている
        /// </summary>
        ASDTST_NOT_f_OBJECT_PIECES = 3106,
        /// <summary>
        /// 証明書チェーン検証失敗
        /// </summary>
        ASDTST_VERIFY_CERTCHAIN_FAILED = 3107,
        /// <summary>
        /// 証明書検証失敗
        /// </summary>
        ASDTST_VERIFY_CERT_FAILED = 3108,
        /// <summary>
        /// 証明書チェーンに失効・有効期限切れの証明書が含まれる
        /// </summary>
        ASDTST_INVALID_CERT = 3109,
        /// <summary>
        /// 認証局の証明書が見つからない
        /// </summary>
        ASDTST_NOT_FOUND_CA_CERT = 3110,
        /// <summary>
        /// タイムスタンプトークンのポリシー識別子が登録された識別子でない
        /// </summary>
        ASDTST_NOT_REGISTRATION_POLICY_ID = 3111,
        /// <summary>
        /// 指定されたタイムスタンプトークンは対象のタイムスタンプ情報ではない
        /// </summary>
        ASDTST_NOT_VELBEBEX = 3112,
        /// <summary>
        /// 電子署名検証に失敗しました。タイムスタンプが失効しています
        /// </summary>
        ASDTST_VERIFY_TSINFO_EXPIRED = 3113,
        /// <summary>
        /// タイムスタンプの外部検証情報が不足しています
        /// </summary>
        ASDTST_NOT_FOUND_TS_EXTRNL_CERTINFO = 3114,
        /// <summary>
        /// その他の検証エラー
        /// </summary>
        ASDTST_OTHER_VERIFY_ERROR = 3115,
        /// <summary>
        /// TSA証明書の公開鍵が壊れています
        /// </summary>
        ASDTST_NOT_f_TSA_PUBKEY_PIECES = 3116,
        /// <summary>
        /// 公開鍵タイプが一致しません
        /// </summary>
        ASDTST_NOT_CONSIST_PUBKEYTYPE = 3117,
        /// <summary>
        /// HTTPヘッダー要求が不正
        /// </summary>
        ASDTST_INCORRECT_HTTP_HEADER = 3131,
        /// <summary>
        /// タイムスタンプ要求のハッシュアルゴリズムに対応していない
        /// </summary>
        ASDTST_NOT_SUPPORT_HASH_ALGORITM = 3132,
        /// <summary>
        /// TSでハッシュアルゴリズムが見つからない
        /// </summary>
        ASDTST_NOT_INFO_HASH_ALGORITHM = 3133,
        /// <summary>
        /// ハッシュアルゴリズムが一致しない
        /// </summary>
        ASDTST_NOT_MATCH_HASH_ALGORITHM = 3450,
        /// <summary>
        /// 許容できないタイムスタンプポリシー
        /// </summary>
        ASDTST_NOT_ALLOWED_TIMESTAMP_POLICY = 3451,
        /// <summary>
        /// 該当するタイムスタンプポリシーなし
        /// </summary>
        ASDTST_NOT_INFO_TIMESTAMP_POLICY = 3452,
        /// <summary>
        /// 要求と応答のハッシュアルゴリズムが不一致
        /// </summary>
        ASDTST_NOT_MATCH_IMPRINT = 3453,
        /// <summary>
        /// 要求と応答のノンスが不一致
        /// </summary>
        ASDTST_NOT_EQUAL_NONCE = 3454
    }
}
