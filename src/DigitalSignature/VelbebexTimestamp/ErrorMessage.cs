/*
 * Turns the integer codes of the native timestamp library, its communication layer and this
 * program's own exceptions into Japanese messages, and classifies result codes for callers. All
 * three methods are static and only read. GetErrorMessage looks up one shared dictionary and falls
 * back to a generic text, while CanGetDetailCommErrorCode and IsTimestampFailed decide by fixed
 * switch lists and never consult the dictionary. BESClient builds its per-attempt log line from
 * GetErrorMessage for both the request result and the last communication error, so both kinds of
 * code must have distinct keys in the one table.
 */
using System.Collections.Generic;
using PDFTimestampTypeA.Interop;

namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// The class holds only static members and no instance state; the table is filled once, when
    /// the type is first used.
    /// </summary>
    internal class ErrorMessage
    {
        //エラーメッセージ取得
        internal static string GetErrorMessage(int errorCode)
        {
            // TryGetValue avoids an exception for missing keys. A code with an entry returns its
            // stored text unchanged, and a code without one returns the generic unknown-error text
            // with the number placed at {0}, so a missing code N yields a message containing N.
            // The result is never null, so callers can concatenate it directly, as BESClient does
            // inside parentheses.
            if (!ErrorCodeMap.TryGetValue(errorCode, out var msg))
                return string.Format("不明なエラー(コード：{0})が発生しました。", errorCode);
            else
                return msg;
        }

        /// <summary>
        /// 通信エラーコードが取れるか否か
        /// </summary>
        public static bool CanGetDetailCommErrorCode(int errorCode)
        {
            // Only two result codes return true: the unexpected-HTTP-status code and 4060, whose
            // table text is a communication error. Any other code, success included, returns
            // false.
            switch (errorCode)
            {
                case AsdtstResult.ASDTST_E_SERVER_BAD_STATUS:
                // 4060 is a bare number rather than a named constant, and the same number is a key
                // in the table below, so changing one without the other splits the two views of
                // it.
                case 4060: //通信エラー
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// タイムスタンプ失敗判定
        /// </summary>
        public static bool IsTimestampFailed(int errorCode)
        {
            // Success and the two extension warnings count as not failed, since their table texts
            // say the extension stamp itself was applied even when some or all targets were not
            // extended. The same three codes sit in the no-retry list of BESClient.IsRetry, so the
            // two lists should change together.
            switch (errorCode)
            {
                case AsdtstResult.ASDTST_RESULT_SUCCESS:
                case AsdtstResult.ASDTST_W_EXTEND_SKIPPED: //延長対象全てにおいて延長呼び出しをしなかった
                case AsdtstResult.ASDTST_W_EXTEND_PARTIALLY_SKIPPED: //延長対象いずれかにおいて延長呼び出しをしなかった
                    return false;
                default:
                    // Because the default is true, any code missing from the three cases above,
                    // such as a newly added warning, is reported as a failure.
                    return true;
            }
        }
        

        /// <summary>
        /// A collection initializer calls Add for each entry, so a key appearing twice throws
        /// during type initialization, and every later use of ErrorMessage then fails with
        /// TypeInitializationException. New codes must be checked against all groups at once:
        /// native result constants, AsmError communication codes, bare numbers such as 3100 to
        /// 3405, 5101 to 5103, 5501 and 5502, and the extended AsdtstErrorCode values. Several keys
        /// share one text, for example 4060 and 5101 to 5103 all read as a communication error, so
        /// the text alone does not identify the code.
        /// </summary>
        private static readonly Dictionary<int, string> ErrorCodeMap = new Dictionary<int, string>
        {
            {AsdtstResult.ASDTST_RESULT_SUCCESS, "処理が正常に終了しました。"},
            {AsdtstResult.ASDTST_E_INTERNAL, "処理に失敗しました。"},
            {AsdtstResult.ASDTST_E_INVALID_ARG, "不正な引数が設定されています。"},
            {AsdtstResult.ASDTST_E_NOT_ENOUGH_BUF, "処理結果を受け取るバッファ長が小さいため、バッファに値をコピーできませんでした。"},
            {AsdtstResult.ASDTST_E_TOO_LONG_ARG_STRING, "引数に指定された文字列長が規定長を超えています。"},
            {AsdtstResult.ASDTST_E_UNEXPECTED, "予期しない異常が発生しました。"},
            {AsdtstResult.ASDTST_E_OUT_OF_MEMORY, "メモリ不足です。"},
            {AsdtstResult.ASDTST_E_INVALID_POINTER, "不正なポインタが設定されました。"},
            {AsdtstResult.ASDTST_E_INVALID_STRUCT_SIZE, "不正な構造体サイズが設定されました。"},

            {AsdtstResult.ASDTST_E_CAN_NOT_OPEN_FILE, "指定されたファイルを開けません。"},
            {AsdtstResult.ASDTST_E_FILE_READ, "ファイルの読み込み中に異常が発生しました。"},
            {AsdtstResult.ASDTST_E_TMPFILE, "一時ファイルの作成に失敗しました。"},
            {AsdtstResult.ASDTST_E_CAN_NOT_OPEN_READ_ONLY, "対象ファイルが読み取り専用属性になっています。"},

            {AsdtstResult.ASDTST_E_INVALID_ADDRESS, "サーバーアドレスが不正です。（アドレスには、http://またはhttps://ではじまるURLを設定するようにしてください。）"},
            {AsdtstResult.ASDTST_E_PROXY_AUTH, "プロキシサーバのユーザー認証に失敗しました。"},
            {AsdtstResult.ASDTST_E_PROXY_AUTH_CANCELED, "プロキシサーバのユーザー認証がキャンセルされました。"},
            {AsdtstResult.ASDTST_E_SERVER_AUTH, "ユーザー認証に失敗しました。"},

            {AsdtstResult.ASDTST_E_INVALID_LICENSE_HANDLE, "不正なライセンスファイルオブジェクトが設定されました。"},
            {AsdtstResult.ASDTST_E_LICENSE_PASSWORD_INCORRECT, "ライセンスファイルパスワードが間違っています。"},
            {AsdtstResult.ASDTST_E_LICENSE_PASSWORD_NOT_ENOUGH_LEN, "規定長より短いライセンスファイルパスワードが設定されました。"},
            {AsdtstResult.ASDTST_E_LICENSE_PASSWORD_TOO_LONG, "設定されたパスワードが長すぎます。"},
            {AsdtstResult.ASDTST_E_LICENSE_INVALID_LICENSE, "このライセンスファイルは使用できません。"},

            {AsdtstResult.ASDTST_E_INVALID_HASH_HANDLE, "不正なハッシュハンドルが設定されました。"},
            {AsdtstResult.ASDTST_E_INVALID_HASH_ALG, "サポートしていないハッシュアルゴリズムです。"},
            {AsdtstResult.ASDTST_E_HASH_NOT_INITILIZED, "ハッシュ関数が初期化されていません。"},
            {AsdtstResult.ASDTST_E_HASH_NO_DATA, "ハッシュ対象データが設定されていません。"},

            {AsdtstResult.ASDTST_E_INVALID_ASN_TYPE, "不正なASNエンコードタイプが設定されました。"},

            {AsdtstResult.ASDTST_E_INVALID_CERT_STORE_HANDLE, "不正な電子証明書ストアオブジェクトが設定されました。"},
            {AsdtstResult.ASDTST_E_TSA_CERT_ADD_TO_STORE_FAILED, "TSA証明書の読み込み中に異常が発生しました。"},
            {AsdtstResult.ASDTST_E_TAC_CERT_ADD_TO_STORE_FAILED, "TAC証明書の読み込み中に異常が発生しました。"},
            {AsdtstResult.ASDTST_E_ROOT_CERT_ADD_TO_STORE_FAILED, "ルート証明書、及び中間証明書の読み込み中に異常が発生しました。"},
            {AsdtstResult.ASDTST_E_CRL_ADD_TO_STORE_FAILED, "CRLの読み込み中に異常が発生しました。ネットワークが正常であること、アマノタイムスタンプサービスで障害が発生していないか確認して下さい。"},
            {AsdtstResult.ASDTST_E_INVALID_CERT_STORE_ADD_CRL, "電子証明書ストアオブジェクトにCRLが設定されましたが、ルート証明書が設定されていません。"},
            {AsdtstResult.ASDTST_E_INVALID_CERT_STORE_ADD_TS, "指定されたタイムスタンプトークン中にTSA証明書が存在しません。"},
            {AsdtstResult.ASDTST_E_INVALID_CERT_STORE_ADD_TAC, "指定されたTAC中に時刻監査規格情報が存在しません。"},
            {AsdtstResult.ASDTST_E_TAC_VERIFY_TAC_NOT_EXIST, "指定されたタイムスタンプトークン中にTACは存在しません。"},

            {AsdtstResult.ASDTST_E_LIB_BUF_ALLOC, "タイムスタンプ生成時にresponse->token.buf_lenに設定された値が小さかったため、mallocでメモリを確保してresponse->token.bufに設定しました。"},
            {AsdtstResult.ASDTST_E_P10_NO_STATUS, "タイムスタンプレスポンスステータスの取得に失敗しました。"},
            {AsdtstResult.ASDTST_E_P10_FAILIURE, "タイムスタンプレスポンスステータスの値に、1(granted)以外の値が設定されています。"},
            {AsdtstResult.ASDTST_E_P10_NO_MESSAGE_DIGEST, "タイムスタンプレスポンスからのタイムスタンプトークンの取得に失敗しました。"},

            {AsdtstResult.ASDTST_E_INVALID_TS, "不正なタイムスタンプトークンが設定されました。"},
            {AsdtstResult.ASDTST_E_INVALID_TAC, "不正なTACが設定されました。"},
            {AsdtstResult.ASDTST_E_TAC_VERIFY_HASH, "TACのハッシュ値が、タイムスタンプの署名属性に含まれるハッシュ値(ESSCertID)と一致しません。"},
            {AsdtstResult.ASDTST_E_TAC_VERIFY_TAC, "TACの検証の結果、TACが否認されました。"},
            {AsdtstResult.ASDTST_E_TAC_VERIFY_ERROR, "検証の結果署名値が否認されました。"},
            {AsdtstResult.ASDTST_E_TAC_VERIFY_TSA_CERT, "TSA証明書の検証に失敗しました。"},
            {AsdtstResult.ASDTST_E_TAC_VERIFY_TSA_CERT_EXPIRED, "TSA証明書の有効期限が切れています。"},
            {AsdtstResult.ASDTST_E_TAC_VERIFY_TSA_CERT_REVOKED, "TSA証明書が破棄されています。"},
            {AsdtstResult.ASDTST_E_TAC_VERIFY_TSA_CERT_CHECK_REVOKE, "CRLによる失効確認に失敗しました。"},
            {AsdtstResult.ASDTST_E_TAC_VERIFY_TSA_CERT_CRL_EXPIRED, "CRLの有効期限が切れています。"},
            {AsdtstResult.ASDTST_E_TAC_VERIFY_TSA_CERT_CHAIN, "ルート証明書、及び中間証明書の検証に失敗しました。"},

            {AsdtstResult.ASDTST_E_SERVER_UNEXPECTED, "サーバとの通信時に異常が発生しました。"},
            {AsdtstResult.ASDTST_E_SERVER_PROXY_AUTH, "プロキシサーバのユーザー認証に失敗しました。"},
            
            {AsdtstResult.ASDTST_E_SERVER_BAD_RESULT, "サーバから予期しないエラーコードが返されました。"},
            {AsdtstResult.ASDTST_E_SERVER_BAD_STATUS, "サーバから予期しないHTTPステータスが返されました。"},
            {4060, "通信エラーが発生しました。"},
            //TSUエラー
            {AsdtstResult.ASDTST_E_SERVER_OUT_OF_SERVICE, "TSUのサービスが停止中です。"},
            {AsdtstResult.ASDTST_E_SERVER_USER_STOP, "指定されたユーザのサービスは停止中です。"},
            {AsdtstResult.ASDTST_E_SERVER_LICENSE_STOP, "指定されたライセンスのサービスは停止中です。"},
            {AsdtstResult.ASDTST_E_SERVER_LICENSE_AUTH, "ライセンスファイルの認証に失敗しました。"},
            {5101, "通信エラーが発生しました。"},
            {5102, "通信エラーが発生しました。"},
            {5103, "通信エラーが発生しました。"},
            {5501, "タイムスタンプサーバの接続に失敗しました。"},
            {5502, "タイムスタンプサーバで内部エラーが発生しました。"},
            {AsmError.ASM_OK, "通信異常は発生していません。（引数エラーなどで通信処理が行われなかった時もこの値が設定されます）"},
            {AsmError.ASM_ERR_TIME_EXCEEDED, "通信時にタイムアウトしました。"},
            {AsmError.ASM_ERR_NAME_RESOLUTION, "サーバ名が不正です。"},
            {AsmError.ASM_ERR_CONNECTION_REFUSED, "サーバに接続できませんでした。"},

            {AsdtstResult.ASDTST_V_SUCCESS, "未検証状態です。"},
            {AsdtstResult.ASDTST_V_NOT_MODIFIED, "データが編集されていません。"},
            {AsdtstResult.ASDTST_V_TSA_CERT_EXPIRED, "TSA証明書の期限が切れています。"},
            {AsdtstResult.ASDTST_V_TSA_CERT_VERIFY_FAILED, "TSA証明書の検証に失敗しました。ネットワークが正常であること、アマノタイムスタンプサービスで障害が発生していないか確認して下さい。"},
            {AsdtstResult.ASDTST_V_TSA_CERT_REVOKED, "TSA証明書が失効しています。"},
            {AsdtstResult.ASDTST_V_CRL_EXPIRED, "CRLの期限が切れています。"},
            {AsdtstResult.ASDTST_V_CRL_CHECK_REVOKE_FAILED, "CRLの失効確認に失敗しました。ネットワークが正常であること、アマノタイムスタンプサービスで障害が発生していないか確認して下さい。"},
            {AsdtstResult.ASDTST_V_CRL_CA_VERIFY_FAILED, "CA証明書の検証に失敗しました。ネットワークが正常であること、アマノタイムスタンプサービスで障害が発生していないか確認して下さい。"},
            {AsdtstResult.ASDTST_V_MODIFIED, "タイムスタンプトークンまたはデータが編集されています。"},
            {AsdtstResult.ASDTST_V_INCREMENTED, "データが増分更新されています。"},
            {AsdtstResult.ASDTST_V_FAILED, "検証処理に失敗しました。"},
            {AsdtstResult.ASDTST_E_INVALID_CTL, "CRLキャッシュストアオブジェクトが不正です。"},
            {AsdtstResult.ASDTST_E_INVALID_TIMEZONE, "タイムゾーンが不正です。"},
            {AsdtstResult.ASDTST_E_INVALID_POLICY_ID, "ポリシーOIDが不正です。"},
            {AsdtstResult.ASDTST_E_INVALID_VERSION, "サポートされていないバージョンのパラメータです。"},
            {AsdtstResult.ASDTST_E_INVALID_PDF_DOC_HANDLE, "不正なドキュメントハンドルが設定されました。"},
            {AsdtstResult.ASDTST_E_PDF_SHARING_VIOLATION, "ファイルのオープン時に共有違反が発生しました。"},
            {AsdtstResult.ASDTST_E_PDF_OUTPUT_FILE_ALREADY_EXISTS, "出力ファイルは既に存在します。"},
            {AsdtstResult.ASDTST_E_PDF_INVALID_NETWORK_ACCESS_MODE, "不正なファイルアクセスモードが指定されました。"},
            {AsdtstResult.ASDTST_E_PDF_OUTPUT_BUFFER_IS_SMALL, "出力ファイル用のメモリが小さすぎます。"},
            {AsdtstResult.ASDTST_E_PDF_INVALID_NETWORK_OUTPUT_TO_FILE, "出力用ドキュメントハンドルは既にASDTSTPDFCreateTimeStamp関数で使用済みです。"},
            {AsdtstResult.ASDTST_E_PDF_CREATE_TEMP_FILE, "一時ファイルの作成に失敗しました。"},
            {AsdtstResult.ASDTST_E_PDF_DELETE_TEMP_FILE, "一時ファイルの削除に失敗しました。"},
            {AsdtstResult.ASDTST_V_OVERRIDDEN, "タイムスタンプが有効で、本タイムスタンプに対して有効期間延長タイムスタンプが押されている状態です。"},
            {AsdtstResult.ASDTST_V_REVISED, "タイムスタンプが編集ありで、本タイムスタンプに対して有効期間延長タイムスタンプが押されている状態です。"},
            {AsdtstResult.ASDTST_E_PDF_NO_TIMESTAMP_FOUND, "指定された入力ファイルにタイムスタンプは存在しません。"},
            {AsdtstResult.ASDTST_E_PDF_THIS_VERSION_TIMESTAMP_FOUND, "サポートされていないバージョンのタイムスタンプが存在したため、検証処理を中止しました。"},
            {AsdtstResult.ASDTST_E_PDF_THIS_ALG_TIMESTAMP_FOUND, "サポートされていない署名アルゴリズムを使用しているため、検証処理を中止しました。"},
            {AsdtstResult.ASDTST_W_EXTEND_SKIPPED, "有効期間延長タイムスタンプを押すことに成功しましたが、有効期間延長対象のタイムスタンプは全て、有効期間の延長はできませんでした。"},
            {AsdtstResult.ASDTST_W_EXTEND_PARTIALLY_SKIPPED, "有効期間延長タイムスタンプを押すことに成功しましたが、一部の有効期間延長対象のタイムスタンプは、有効期間の延長はできませんでした。"},
            {3100, "不正なタイムゾーンIDが設定されました。"},
            {3101, "不正なタイムゾーンの差分が設定されています。"},
            {3102, "不正な一時ファイルディレクトリが設定されました。"},
            {3103, "不正なタイムスタンプ生成ポリシーが設定されました。"},
            {3104, "不正な印影タイプが設定されました。"},
            {3105, "不正な印影の透過度が設定されました。"},
            {3106, "不正な原点形式が設定されました。"},
            {3107, "不正な単位が設定されました。"},
            {3108, "不正な印影の日付フォーマット番号が設定されました。"},
            {3109, "不正な印影の時刻フォーマット番号が設定されました。"},
            {3110, "不正なリンカブル指定が設定されました。"},
            {3111, "不正なプロキシ設定の形式が設定されました。"},
            {3112, "プロキシのユーザ認証ダイアログ使用設定に不正な値が設定されました。"},
            {3113, "プロキシのユーザ認証の親ダイアログに不正なウィンドウハンドルが設定されました。"},
            {3114, "不正なプロキシサーバアドレスが設定されました。"},
            {3115, "プロキシサーバのユーザ認証のドメインに設定可能な文字数よりも長い文字列が設定されました。"},
            {3116, "プロキシサーバのユーザ認証のユーザに設定可能な文字数よりも長い文字列が設定されました。"},
            {3117, "プロキシサーバのユーザ認証のパスワードに設定可能な文字数よりも長い文字列が設定されました。"},
            {3130, "このPDFにはこれ以上タイムスタンプを生成することができません。"},
            {3131, "指定されたページは存在しません。"},
            {3132, "ページからはみ出すため、指定された位置にタイムスタンプを作成することはできません。"},
            {3133, "本製品のDLLが破損しています。インストールしなおしてください。"},
            {3134, "タイムスタンプサーバから受信したタイムスタンプトークンのサイズが大きいため、タイムスタンプの生成に失敗しました。"},
            {3150, "タイムスタンプサーバから受信したタイムスタンプトークンのTSA証明書の有効期限が切れています。本ライブラリを実行しているマシンの時刻が正しく設定されているかをご確認ください。"},
            {3151, "タイムスタンプサーバから受信したタイムスタンプトークンのTSA証明書の検証に失敗しました。"},
            {3152, "タイムスタンプサーバから受信したタイムスタンプトークンのTSA証明書が破棄されています。"},
            {3153, "タイムスタンプサーバから受信したタイムスタンプトークンのCRLの有効期限が切れています。本ライブラリを実行しているマシンの時刻が正しく設定されているかをご確認ください。"},
            {3154, "タイムスタンプサーバから受信したタイムスタンプトークのCRLの検証に失敗しました。本ライブラリを動作させている環境が表2の動作条件を満たすかをご確認ください。動作条件に問題がない時、CRLの取得通信時に一時的に通信エラーが発生した可能性があります。そのため、上位アプリケーションではこのエラーが発生した時に本関数のリトライ処理を行うように実装することを推奨します。"},
            {3155, "タイムスタンプサーバから受信したタイムスタンプトークンのルートCA証明書の検証に失敗しました。Windowsの証明書ストアの「信頼されたルート証明機関」にTSA証明書のルートCA証明書及びCRLのルートCA証明書が設定されているかをご確認ください。"},
            {3156, "タイムスタンプサーバから受信したタイムスタンプトークンは無効です。"},
            {3160, "タイムスタンプサーバから受信したタイムスタンプトークンの検証に失敗しました。"},
            {3161, "タイムスタンプ生成後のPDFの検証に失敗しました。"},
            {3300, "不良リスト要素が存在します。"},
            {3400, "不正なPDFファイルです。"},
            {3401, "このバージョンのPDFファイルは扱うことができません。本ライブラリはPDFのバージョン番号の主バージョンが1または2であるPDFのみサポートします。"},
            {3402, "このファイルには相互参照表が存在せず、相互参照ストリームのみ存在するため、本ライブラリでは取り扱うことができません。相互参照ストリームのみのファイルについては、将来的にサポートされる予定です。"},
            {3403, "未対応のストリームオブジェクトのフィルタを操作しようとしました。"},
            {3404, "辞書に指定したキーが存在しません。"},
            {3405, "画像が存在しません。"},
            {AsdtstResult.ASDTST_V_GENERATION_TIME_NOT_OK_TS, "有効期間よりも指定した日時が過去のタイムスタンプが存在します。(期限前)"},
            {AsdtstResult.ASDTST_V_GENERATION_TIME_NOT_OK_ATS, "有効期間よりも指定した日時が未来のタイムスタンプが存在します。(期限切れ)"},
            {AsdtstResult.ASDTST_V_REVISED_NO_NEED_REPAIR_FILE, "修復対象ファイルではないため、修復を行いませんでした。"},
            {AsdtstResult.ASDTST_V_REVISED_NO_NEED_REPAIR, "修復を行いませんでした。"},
            {AsdtstResult.ASDTST_E_PDF_NOT_SUPPORT_SECURITY, "サポートされていないセキュリティが設定されています。"},
            {AsdtstResult.ASDTST_E_PDF_NOT_SUPPORT_SECURITY_REVISION, "サポートされていない標準セキュリティリビジョンが使用されています。"},
            {AsdtstResult.ASDTST_E_PDF_NOT_SUPPORT_SECURITY_KEY_LENGTH, "サポートされていない標準セキュリティの鍵長が使用されています。"},
            {AsdtstResult.ASDTST_E_PDF_USER_PASSWORD, "ユーザパスワードが間違っています。"},
            {AsdtstResult.ASDTST_E_PDF_OWNER_PASSWORD, "オーナーパスワードが間違っています。"},
            {AsdtstResult.ASDTST_E_PDF_NO_SECURITY, "セキュリティが存在しません。"},

            //PDF API以外での拡張エラーコード
            { AsdtstErrorCode.SYNC_TS_ERROR, "タイムスタンプ秒制限の同期に失敗しました。" },
            { AsdtstErrorCode.INPUT_FILE_OPEN_ERROR, "入力ファイルが開けませんでした。" },
            { AsdtstErrorCode.OUTPUT_FILE_OPEN_ERROR, "出力ファイルが開けませんでした。" },
            { AsdtstErrorCode.HASH_CREATE_ERROR, "ハッシュ値の取得に失敗しました。" },
            { AsdtstErrorCode.PASSWORD_SET_ERROR, "パスワードの設定に失敗しました。" },
            { AsdtstErrorCode.SET_PROXY_ERROR, "プロキシ設定に失敗しました。" },
            { AsdtstErrorCode.SET_BASIC_AUTH_USER_ERROR, "Basic認証のユーザ情報設定に失敗しました。" },
            { AsdtstErrorCode.SET_LICENSEFILE_ERROR, "ライセンスファイル認証に失敗しました。" },
            { AsdtstErrorCode.GET_TS_LIST_ERROR, "タイムスタンプ一覧の取得に失敗しました。" },
            { AsdtstErrorCode.CREATE_RESPONSE_API_ERROR, "タイムスタンプレスポンスの設定に失敗しました。" },
        };
    }
}
