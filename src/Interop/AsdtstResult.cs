/*
 * Result codes of the native timestamp libraries (asdtst.dll, asdtstpdflibw.dll). Success is 1.
 * The values fall in bands: 1000s for arguments, files, settings, licences, hashes and certificate
 * stores, 2000s for responses and verification, 3000s for PDF documents, 4000s and 5000s for the
 * server. No value equals a bare-number key of ErrorMessage's table, an AsmError value or an
 * AsdtstErrorCode value, because that table holds all of them as keys.
 */
namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// タイムスタンプライブラリの処理結果コード
    /// </summary>
    public static class AsdtstResult
    {
        /// <summary>
        /// Only this value means success, so a zero return is not success here. Every other
        /// constant below, including the V_ states and W_ warnings, differs from 1.
        /// </summary>
        public const int ASDTST_RESULT_SUCCESS = 1;                         //処理が正常に終了

        /// <summary>
        /// The 101x group covers faults in the call itself (arguments, buffer and string lengths,
        /// pointers, structure sizes, memory) rather than in files, licences or the network.
        /// </summary>
        public const int ASDTST_E_INTERNAL = 1011;                          //処理に失敗
        public const int ASDTST_E_INVALID_ARG = 1012;                       //不正な引数
        public const int ASDTST_E_NOT_ENOUGH_BUF = 1013;                    //バッファ長不足
        public const int ASDTST_E_TOO_LONG_ARG_STRING = 1014;               //引数の文字列長が規定長超過
        public const int ASDTST_E_UNEXPECTED = 1015;                        //予期しない異常
        public const int ASDTST_E_OUT_OF_MEMORY = 1016;                     //メモリ不足
        public const int ASDTST_E_INVALID_POINTER = 1017;                   //不正なポインタ
        public const int ASDTST_E_INVALID_STRUCT_SIZE = 1018;               //不正な構造体サイズ

        /// <summary>
        /// Codes 1101 to 1104 cover the library's own file handling. A read-only attribute has its
        /// own code (1104), apart from a general open failure (1101).
        /// </summary>
        public const int ASDTST_E_CAN_NOT_OPEN_FILE = 1101;                 //ファイルを開けない
        public const int ASDTST_E_FILE_READ = 1102;                         //ファイル読み込み異常
        public const int ASDTST_E_TMPFILE = 1103;                           //一時ファイル作成失敗
        public const int ASDTST_E_CAN_NOT_OPEN_READ_ONLY = 1104;            //読み取り専用属性

        /// <summary>
        /// Codes 1211 to 1214 separate a bad server address, proxy authentication and server user
        /// authentication. Proxy authentication also appears as 4002 in the server band, so a proxy
        /// failure can come back under either value.
        /// </summary>
        public const int ASDTST_E_INVALID_ADDRESS = 1211;                   //サーバーアドレスが不正
        public const int ASDTST_E_PROXY_AUTH = 1212;                        //プロキシ認証エラー
        public const int ASDTST_E_PROXY_AUTH_CANCELED = 1213;               //プロキシ認証キャンセル
        public const int ASDTST_E_SERVER_AUTH = 1214;                       //ユーザー認証エラー

        /// <summary>
        /// Codes 1302 to 1304 tell a wrong licence password apart from one that is too short or too
        /// long. 1301 concerns the handle object, not the file content.
        /// </summary>
        public const int ASDTST_E_INVALID_LICENSE_HANDLE = 1301;            //不正なライセンスファイルオブジェクト
        public const int ASDTST_E_LICENSE_PASSWORD_INCORRECT = 1302;        //ライセンスファイルパスワード誤り
        public const int ASDTST_E_LICENSE_PASSWORD_NOT_ENOUGH_LEN = 1303;   //ライセンスファイルパスワードが短い
        public const int ASDTST_E_LICENSE_PASSWORD_TOO_LONG = 1304;         //ライセンスファイルパスワードが長い
        public const int ASDTST_E_LICENSE_INVALID_LICENSE = 1305;           //使用できないライセンスファイル

        /// <summary>
        /// 1403 and 1404 are order failures: hashing before the hash function was initialised, or
        /// with no data given to it.
        /// </summary>
        public const int ASDTST_E_INVALID_HASH_HANDLE = 1401;               //不正なハッシュハンドル
        public const int ASDTST_E_INVALID_HASH_ALG = 1402;                  //未サポートのハッシュアルゴリズム
        public const int ASDTST_E_HASH_NOT_INITILIZED = 1403;               //ハッシュ関数が未初期化
        public const int ASDTST_E_HASH_NO_DATA = 1404;                      //ハッシュ対象データなし

        public const int ASDTST_E_INVALID_ASN_TYPE = 1501;                  //不正なASNエンコードタイプ

        /// <summary>
        /// Codes 1601 to 1609 cover the certificate store used for verification. 1606 is an order
        /// rule: adding a CRL needs a root certificate first. 1607 and 1609 report what the token
        /// itself lacks, not what the caller supplied.
        /// </summary>
        public const int ASDTST_E_INVALID_CERT_STORE_HANDLE = 1601;         //不正な電子証明書ストアオブジェクト
        public const int ASDTST_E_TSA_CERT_ADD_TO_STORE_FAILED = 1602;      //TSA証明書の読み込み異常
        public const int ASDTST_E_TAC_CERT_ADD_TO_STORE_FAILED = 1603;      //TAC証明書の読み込み異常
        public const int ASDTST_E_ROOT_CERT_ADD_TO_STORE_FAILED = 1604;     //ルート・中間証明書の読み込み異常
        public const int ASDTST_E_CRL_ADD_TO_STORE_FAILED = 1605;           //CRLの読み込み異常
        public const int ASDTST_E_INVALID_CERT_STORE_ADD_CRL = 1606;        //ルート証明書なしでCRLを設定
        public const int ASDTST_E_INVALID_CERT_STORE_ADD_TS = 1607;         //トークン中にTSA証明書なし
        public const int ASDTST_E_INVALID_CERT_STORE_ADD_TAC = 1608;        //TAC中に時刻監査規格情報なし
        public const int ASDTST_E_TAC_VERIFY_TAC_NOT_EXIST = 1609;          //トークン中にTACなし

        /// <summary>
        /// 2003 is a response whose status was read but is not granted, which differs from 2002,
        /// where no status could be read at all.
        /// </summary>
        public const int ASDTST_E_LIB_BUF_ALLOC = 2001;                     //ライブラリがバッファを確保
        public const int ASDTST_E_P10_NO_STATUS = 2002;                     //レスポンスステータス取得失敗
        public const int ASDTST_E_P10_FAILIURE = 2003;                      //レスポンスステータスがgranted以外
        public const int ASDTST_E_P10_NO_MESSAGE_DIGEST = 2004;             //レスポンスからのトークン取得失敗

        /// <summary>
        /// Codes 2101 to 2111 are verification errors, and 2200 to 2210 below are verification
        /// states. Several pairs mirror each other, such as 2107 and 2202 for an expired TSA
        /// certificate, so the same condition can come back either way.
        /// </summary>
        public const int ASDTST_E_INVALID_TS = 2101;                        //不正なタイムスタンプトークン
        public const int ASDTST_E_INVALID_TAC = 2102;                       //不正なTAC
        public const int ASDTST_E_TAC_VERIFY_HASH = 2103;                   //TACのハッシュ値不一致
        public const int ASDTST_E_TAC_VERIFY_TAC = 2104;                    //TACの否認
        public const int ASDTST_E_TAC_VERIFY_ERROR = 2105;                  //署名値の否認
        public const int ASDTST_E_TAC_VERIFY_TSA_CERT = 2106;               //TSA証明書の検証失敗
        public const int ASDTST_E_TAC_VERIFY_TSA_CERT_EXPIRED = 2107;       //TSA証明書の期限切れ
        public const int ASDTST_E_TAC_VERIFY_TSA_CERT_REVOKED = 2108;       //TSA証明書の破棄
        public const int ASDTST_E_TAC_VERIFY_TSA_CERT_CHECK_REVOKE = 2109;  //CRLによる失効確認失敗
        public const int ASDTST_E_TAC_VERIFY_TSA_CERT_CRL_EXPIRED = 2110;   //CRLの期限切れ
        public const int ASDTST_E_TAC_VERIFY_TSA_CERT_CHAIN = 2111;         //ルート・中間証明書の検証失敗

        /// <summary>
        /// Despite SUCCESS in its name, 2200 is the not-yet-verified state, not a pass, and it is
        /// not ASDTST_RESULT_SUCCESS. The value for unchanged data is 2201.
        /// </summary>
        public const int ASDTST_V_SUCCESS = 2200;                           //未検証状態
        public const int ASDTST_V_NOT_MODIFIED = 2201;                      //データが編集されていない
        public const int ASDTST_V_TSA_CERT_EXPIRED = 2202;                  //TSA証明書の期限切れ
        public const int ASDTST_V_TSA_CERT_VERIFY_FAILED = 2203;            //TSA証明書の検証失敗
        public const int ASDTST_V_TSA_CERT_REVOKED = 2204;                  //TSA証明書の失効
        public const int ASDTST_V_CRL_EXPIRED = 2205;                       //CRLの期限切れ
        public const int ASDTST_V_CRL_CHECK_REVOKE_FAILED = 2206;           //CRLの失効確認失敗
        public const int ASDTST_V_CRL_CA_VERIFY_FAILED = 2207;              //CA証明書の検証失敗
        /// <summary>
        /// 2208 covers a change to either the token or the data. 2209 separates out data that was
        /// extended by an incremental update.
        /// </summary>
        public const int ASDTST_V_MODIFIED = 2208;                          //トークンまたはデータが編集されている
        public const int ASDTST_V_INCREMENTED = 2209;                       //データが増分更新されている
        public const int ASDTST_V_FAILED = 2210;                            //検証処理失敗

        /// <summary>
        /// Codes 2301 to 2304 reject parameter values: the CRL cache store object, the time zone,
        /// the policy OID and the parameter structure version.
        /// </summary>
        public const int ASDTST_E_INVALID_CTL = 2301;                       //CRLキャッシュストアオブジェクトが不正
        public const int ASDTST_E_INVALID_TIMEZONE = 2302;                  //タイムゾーンが不正
        public const int ASDTST_E_INVALID_POLICY_ID = 2303;                 //ポリシーOIDが不正
        public const int ASDTST_E_INVALID_VERSION = 2304;                   //未サポートのパラメータバージョン

        /// <summary>
        /// The 300x group mixes W_ warnings (3002, 3003), V_ states (3004, 3005) and E_ errors
        /// (3006 to 3008). The prefix, not the number, tells which kind a value is.
        /// </summary>
        public const int ASDTST_W_EXTEND_PARTIALLY_SKIPPED = 3002;          //延長対象いずれかにおいて延長呼び出しをしなかった
        public const int ASDTST_W_EXTEND_SKIPPED = 3003;                    //延長対象全てにおいて延長呼び出しをしなかった
        public const int ASDTST_V_OVERRIDDEN = 3004;                        //有効で延長タイムスタンプあり
        public const int ASDTST_V_REVISED = 3005;                           //編集ありで延長タイムスタンプあり
        public const int ASDTST_E_PDF_NO_TIMESTAMP_FOUND = 3006;            //入力ファイルにタイムスタンプなし
        public const int ASDTST_E_PDF_THIS_VERSION_TIMESTAMP_FOUND = 3007;  //未サポートのバージョンのタイムスタンプ
        public const int ASDTST_E_PDF_THIS_ALG_TIMESTAMP_FOUND = 3008;      //未サポートの署名アルゴリズム

        public const int ASDTST_E_INVALID_PDF_DOC_HANDLE = 3060;            //不正なドキュメントハンドル
        public const int ASDTST_E_PDF_SHARING_VIOLATION = 3061;             //共有違反
        public const int ASDTST_E_PDF_OUTPUT_FILE_ALREADY_EXISTS = 3052;    //出力ファイルが既に存在
        /// <summary>
        /// 3063 is the code for an access mode that is not accepted, which is the uint that
        /// ASDTSTPDFDocOpenFile builds from E_FILE_ACCESS_MODE flags.
        /// </summary>
        public const int ASDTST_E_PDF_INVALID_NETWORK_ACCESS_MODE = 3063;   //不正なファイルアクセスモード
        public const int ASDTST_E_PDF_OUTPUT_BUFFER_IS_SMALL = 3064;        //出力ファイル用のメモリ不足
        public const int ASDTST_E_PDF_INVALID_NETWORK_OUTPUT_TO_FILE = 3065; //出力用ドキュメントハンドル使用済み
        public const int ASDTST_E_PDF_CREATE_TEMP_FILE = 3066;              //一時ファイル作成失敗
        public const int ASDTST_E_PDF_DELETE_TEMP_FILE = 3067;              //一時ファイル削除失敗

        /// <summary>
        /// All four 320x values are V_ states that describe the file. 3201 and 3202 place a
        /// timestamp before or after the validity period, and 3203 and 3204 report that no repair
        /// took place.
        /// </summary>
        public const int ASDTST_V_GENERATION_TIME_NOT_OK_TS = 3201;         //有効期間より過去のタイムスタンプあり
        public const int ASDTST_V_GENERATION_TIME_NOT_OK_ATS = 3202;        //有効期間より未来のタイムスタンプあり
        public const int ASDTST_V_REVISED_NO_NEED_REPAIR_FILE = 3203;       //修復対象ファイルではない
        public const int ASDTST_V_REVISED_NO_NEED_REPAIR = 3204;            //修復を行わなかった

        /// <summary>
        /// Codes 3450 to 3455 cover PDF security. An unsupported security handler, revision and key
        /// length each have a code. A wrong user password (3453) and a wrong owner password (3454)
        /// are separate, and 3455 marks a document with no security.
        /// </summary>
        public const int ASDTST_E_PDF_NOT_SUPPORT_SECURITY = 3450;          //サポートされていないセキュリティ
        public const int ASDTST_E_PDF_NOT_SUPPORT_SECURITY_REVISION = 3451; //サポートされていない標準セキュリティリビジョン
        public const int ASDTST_E_PDF_NOT_SUPPORT_SECURITY_KEY_LENGTH = 3452; //サポートされていない標準セキュリティの鍵長
        public const int ASDTST_E_PDF_USER_PASSWORD = 3453;                 //ユーザパスワード誤り
        public const int ASDTST_E_PDF_OWNER_PASSWORD = 3454;                //オーナーパスワード誤り
        public const int ASDTST_E_PDF_NO_SECURITY = 3455;                   //セキュリティが存在しない

        /// <summary>
        /// Codes 4001 to 4004 report trouble talking to the server. 4003 is an unexpected result
        /// code and 4004 an unexpected HTTP status, so the two can be told apart.
        /// </summary>
        public const int ASDTST_E_SERVER_UNEXPECTED = 4001;                 //サーバとの通信時の異常
        public const int ASDTST_E_SERVER_PROXY_AUTH = 4002;                 //プロキシサーバのユーザー認証失敗
        public const int ASDTST_E_SERVER_BAD_RESULT = 4003;                 //サーバから予期しないエラーコード
        public const int ASDTST_E_SERVER_BAD_STATUS = 4004;                 //サーバから予期しないHTTPステータス

        /// <summary>
        /// Codes 5001 to 5004 are refusals by the service, split by whether the whole service, the
        /// user or the licence is stopped. 5004 is a licence failure on the server side, apart from
        /// the local licence codes 1301 to 1305.
        /// </summary>
        public const int ASDTST_E_SERVER_OUT_OF_SERVICE = 5001;             //TSUのサービス停止中
        public const int ASDTST_E_SERVER_USER_STOP = 5002;                  //ユーザのサービス停止中
        public const int ASDTST_E_SERVER_LICENSE_STOP = 5003;               //ライセンスのサービス停止中
        /// <summary>
        /// AsmError uses 0 and 10 to 12, and AsdtstErrorCode uses 20000 to 20900 in steps of 100,
        /// so a new code here must stay off those values.
        /// </summary>
        public const int ASDTST_E_SERVER_LICENSE_AUTH = 5004;               //ライセンスファイルの認証失敗
    }
}
