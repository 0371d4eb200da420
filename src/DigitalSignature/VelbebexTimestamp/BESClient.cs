/*
 * Requests a timestamp token for one input file from a timestamp server through a native library,
 * then writes the token bytes to a given path. The factory methods fix the authentication mode,
 * and Sign reads it twice: once to load a license handle or set the basic-auth user, and again
 * inside the retry loop to pick the native request call. Sign checks both paths first. It then
 * builds the interval context, hash, proxy setting and response buffer in that order, registering
 * each disposable with one Disposer so all are released on every exit. Setup failures are thrown
 * as typed exceptions, while a failed token request comes back as the native result code.
 */
using System;

using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using PDFTimestampTypeA.Interop;
using PDFTimestampTypeA.Logging;
using PDFTimestampTypeA.Util;



namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{

    /// <summary>
    /// CMS標準タイムスタンプクライアントの機能を提供するクラスです。
    /// </summary>
    public class BESClient : TimestampClient
    {
        
        /// <summary>
        /// 最後に発生したネットワークエラーのネットワークエラーコードを取得します。
        /// </summary>
        public int LastCommError { get; private set; }
        /// <summary>
        /// タイムスタンプトークン生成処理で使用するハッシュアルゴリズムを取得または設定します。
        /// </summary>
        public HashType HashAlgorithm { get; set; }
        /// <summary>
        /// アマノのエラーコードを使用するか否かを取得または設定します。
        /// </summary>
        public bool UseVelbebexErrorCode { get; set; }
        /// <summary>
        /// 接続試験を行うか否かを取得または設定します。
        /// </summary>
        public bool IsConnectionTestMode { get; set; }

        //--------------------------Constructor----------------------------

        /// <summary>
        /// クライアントを生成します
        /// </summary>
        /// <param name="timestampServerUrl">タイムスタンプサーバのURL</param>
        private BESClient(string timestampServerUrl) 
            : base(timestampServerUrl) { }

        /// <summary>
        /// ライセンスファイルを使用するクライアントを生成します
        /// </summary>
        /// <param name="timestampServerURL">タイムスタンプサーバURL</param>
        /// <param name="licenseFilePath">ライセンスファイルパス</param>
        /// <param name="licensePassword">ライセンスファイルパスワード</param>
        public static BESClient CreateUseLicenseFile(String timestampServerURL, String licenseFilePath, String licensePassword)
        {
            // Only the license-file fields are filled and the basic-auth user and password stay
            // unset; Authentication decides which fields Sign reads later.
            return new BESClient(timestampServerURL)
            {
                Authentication = Authentication.LicenseFile,
                LicenseFilePath = licenseFilePath,
                LicenseFilePassword = licensePassword,
            };
        }

        /// <summary>
        /// ベーシック認証を使用するクライアントを生成します
        /// </summary>
        /// <param name="timestampServerURL">タイムスタンプサーバURL</param>
        /// <param name="basicUser">ベーシック認証ユーザ名</param>
        /// <param name="basicUserPassword">ベーシック認証ユーザパスワード</param>
        public static BESClient CreateUseBasicAuth(String timestampServerURL, String basicUser, String basicUserPassword)
        {
            // This is the mirror of CreateUseLicenseFile: no license path is set, so Sign skips
            // the license load and passes these two values to SetBasicAuthUser instead.
            return new BESClient(timestampServerURL)
            {
                Authentication = Authentication.Basic,
                BasicUser = basicUser,
                BasicUserPassword = basicUserPassword,
            };
        }

        /// <summary>
        /// タイムスタンプトークンを求めます。
        /// </summary>
        /// <param name="dataPath">入力対象パス</param>
        /// <param name="outputTimestampTokenPath">出力ファイルパス(任意設定)</param>
        public int Sign(string dataPath, string outputTimestampTokenPath)
        {
            // The method name is read by reflection at run time, so the start and end lines carry
            // the real name. Only a successful run logs the end line, because the early return of
            // a failed request code skips it.
            _logger.Information(GetType().Name + "." + MethodBase.GetCurrentMethod().Name + " start");

            //入力ファイルチェック
            try
            {
                FilePathHelper.EnsureFileExists(dataPath);
            }
            catch (Exception ex)
            {
                // Any failure of the existence check, whatever its type, becomes
                // InputFileOpenException with an empty message and the original as inner
                // exception, so callers always see one error code for it.
                throw new InputFileOpenException(string.Empty, ex);
            }
            _logger.Information($"ensure input file. ({dataPath})");

            //出力ファイルパスチェック
            if (outputTimestampTokenPath == null)
            {
                throw new ArgumentNullException("outputTimestampTokenPath", "タイムスタンプトークン出力先パスが指定されていません。");
            }
            if (!FilePathHelper.IsValidPath(outputTimestampTokenPath))
            {
                throw new ArgumentException("出力ファイルパスの形式が不正です。", "outputTimestampTokenPath");
            }
            _logger.Information($"output file is valid. ({outputTimestampTokenPath})");

            // -1 is what Sign returns if no request call runs; each attempt in the loop below
            // overwrites it with the native return code.
            int sigTSResult = -1;
            // Everything added to the Disposer is released when this block ends, including on the
            // exceptions thrown below and on the early return of a failed result code, so no step
            // disposes its own resource.
            using (var disposer = new Disposer())
            {
                //タイムスタンプ用スレッドコンテキスト作成(タイムスタンプ秒数インターバル制限の同期処理)
                TSSyncContext context = null; 
                // In connection test mode no context is made, so context stays null and the later
                // SaveRequestTime call is skipped by the null-conditional operator; test requests
                // are therefore not recorded.
                if (!this.IsConnectionTestMode)
                {
                    try
                    {
                        // The name embeds the process id padded to five digits, so process 1234
                        // gives "HGTimeStamp 01234"; every Sign call in one process uses the same
                        // name, and other processes get different ones.
                        context = TSSyncContext.Create($"HGTimeStamp {Process.GetCurrentProcess().Id:D5}", 0); //タイムスタンプスレッドコンテキスト作成(タイムスタンプ秒数インターバル制限の同期処理)
                    }
                    catch (Exception ex)
                    {
                        throw new SyncTSException("タイムスタンプ秒数インターバルの同期に失敗しました。", ex);
                    }
                    disposer.Add(context);
                    _logger.Information("timestamp context created.");
                }

                //ハッシュハンドル作成
                TSTHash hash = null;
                try
                {
                    // The hash algorithm is passed by its enum member name through ToString, so
                    // renaming a HashType member changes the string the native side receives.
                    hash = TSTHash.Create(dataPath, HashAlgorithm.ToString());
                }
                catch (Exception ex)
                {
                    throw new HashCreateException("", ex);
                }
                // hash.Struct is copied into the request below, and the Disposer keeps the hash
                // alive until the using block closes, after the last attempt.
                disposer.Add(hash);
                _logger.Information("get input file hash.");

                //プロキシ設定
                ASDTSTProxy nativeProxy = ProxyConfig.CreateBesNativeProxy(this.Proxy);
                // The proxy is set before authentication and before any request; a non-success
                // code stops Sign with ProxySetException carrying the call name and the raw code.
                int proxySetResult = AsdtstDllNative.ASDTSTSetProxy(ref nativeProxy);
                string proxySetResultString = $"{nameof(AsdtstDllNative.ASDTSTSetProxy)}: return {proxySetResult}";
                if (proxySetResult != AsdtstResult.ASDTST_RESULT_SUCCESS)
                {
                    throw new ProxySetException(proxySetResultString);
                }
                _logger.Information("set proxy.");

                //タイムスタンプ生成パラメータ作成
                var commParams = new ASDTSTCommParams
                {
                    address = TimestampServerURL,
                    comm_timeout = (uint)RequestTimeout,
                };
                // certReq and nonceReq are both 1 on every request, and the same request and
                // response structs are reused unchanged across all retry attempts.
                var tsRequest = new ASDTSTTimeStampRequestEx
                {
                    hash = hash.Struct,
                    reqPolicyOid = "",
                    certReq = 1,
                    nonceReq = 1
                };

                //レスポンス作成
                TSResponse response = null;
                try
                {
                    // Each request fills the token through response.Struct and GetTSTokenBytes
                    // reads it after the loop, so the response must outlive the copy, which the
                    // using block guarantees.
                    response = TSResponse.Create();
                    disposer.Add(response);
                }
                catch (Exception ex)
                {
                    throw new TimeStampResponseCreateException($"{nameof(TSResponse)}.{nameof(TSResponse.Create)}処理が失敗しました。", ex);
                }
                _logger.Information("create resposnse.");

                //認証方式による処理内容指定
                VelbebexLicenseHandle velbebexLicenseHandle = null;
                {
                    //認証方式による処理内容指定
                    switch (this.Authentication)
                    {
                        //ライセンスファイル
                        case Authentication.LicenseFile:
                            //ライセンスファイルからロード
                            var loadLicenseResult = VelbebexLicenseHandle.LoadLicenseFile(this.LicenseFilePath, this.LicenseFilePassword, out velbebexLicenseHandle);
                            AsdtstErrorCodesUtil.TryToStringParse(loadLicenseResult, out var loadLicenseResultstr);
                            var loadLicenseResultString = $"{nameof(VelbebexLicenseHandle.LoadLicenseFile)}: return {loadLicenseResultstr}";
                            _logger.Information(loadLicenseResultString);
                            // A failed load throws at once, so the out handle reaches the Disposer
                            // only on success.
                            if (loadLicenseResult != AsdtstResult.ASDTST_RESULT_SUCCESS)
                            {
                                throw new LicenseFileLoadException($"ライセンスファイルの設定に失敗しました。{loadLicenseResultString}");
                            }
                            disposer.Add(velbebexLicenseHandle);
                            _logger.Information("load license file.");
                            break;
                        //ベーシック認証
                        case Authentication.Basic:
                            //ベーシック認証ユーザ設定
                            var authUserResult = SetBasicAuthUser(this.BasicUser, this.BasicUserPassword);
                            AsdtstErrorCodesUtil.TryToStringParse(authUserResult, out var authUserResultstr);
                            var authUserResultString = $"{nameof(SetBasicAuthUser)}: return {authUserResultstr}";
                            _logger.Information(authUserResultString);
                            if (authUserResult != AsdtstResult.ASDTST_RESULT_SUCCESS)
                            {
                                throw new AuthUserBasicSetException($"Basic認証の設定に失敗しました。{authUserResultString}");
                            }
                            _logger.Information("set basic auth info.");
                            break;
                    }

                    //リクエストリトライ(アマノタイムスタンプ または ネットワークエラー発生時)
                    _logger.Information($"retry max : {RequestRetryCountMax}");
                    // The bound is inclusive, so there are up to RequestRetryCountMax + 1
                    // attempts: with a maximum of 2, attempts run with index 0, 1 and 2, with at
                    // most two sleeps between them.
                    for (var requestIndex = 0; requestIndex <= RequestRetryCountMax; requestIndex++)
                    {
                        _logger.Information($"try count[{requestIndex + 1}]");

                        //認証処理呼び出し
                        var apiName = string.Empty;
                        // This switch must cover the same Authentication values as the one above.
                        // A value in neither leaves sigTSResult at its prior value, -1 at first,
                        // which IsRetry treats as retryable, so every attempt sleeps and Sign
                        // returns -1.
                        switch (this.Authentication)
                        {
                            //ライセンスファイル
                            case Authentication.LicenseFile:
                                {
                                    // velbebexLicenseHandle is non-null here because the first switch
                                    // either loaded it for this mode or threw.
                                    sigTSResult = AsdtstDllNative.ASDTSTCreateTimeStampTokenEx(velbebexLicenseHandle.Handle, ref commParams, ref tsRequest, ref response.Struct);
                                    apiName = nameof(AsdtstDllNative.ASDTSTCreateTimeStampTokenEx);
                                    break;
                                }
                            //ベーシック認証
                            case Authentication.Basic:
                                {
                                    // No handle is passed in this mode; the only credential step
                                    // for it is the SetBasicAuthUser call made once before the
                                    // loop.
                                    sigTSResult = AsdtstDllNative.ASDTSTHTTP3161CreateTimeStampToken(ref commParams, ref tsRequest, ref response.Struct);
                                    apiName = nameof(AsdtstDllNative.ASDTSTHTTP3161CreateTimeStampToken);
                                    break;
                                }
                        }
                        
                        AsdtstErrorCodesUtil.TryToStringParse(sigTSResult, out var sigTSResultStr);
                        var tsResultString = $"{apiName}: return {sigTSResultStr}({ErrorMessage.GetErrorMessage(sigTSResult)})";

                        
                        // This is read after every attempt, success or not, so LastCommError holds
                        // the last attempt's value; the communication code joins the log line only
                        // when it differs from ASM_OK.
                        var asmErrCode = AsdtstDllNative.ASDTSTGetLastCommError();
                        LastCommError = asmErrCode;
                        if (asmErrCode != AsmError.ASM_OK)
                        {
                            //変換
                            AsdtstErrorCodesUtil.TryToStringParse(asmErrCode, out var asmErrStr);
                            tsResultString += $", LastCommError {asmErrStr}({ErrorMessage.GetErrorMessage(asmErrCode)})";
                        }
                        _logger.Information(tsResultString);

                        if (sigTSResult == AsdtstResult.ASDTST_RESULT_SUCCESS)
                        {
                            // Only a successful request is recorded; failed attempts leave the
                            // saved time unchanged.
                            context?.SaveRequestTime();
                            break;
                        }
                        // No sleep follows the last attempt, because on the final index the loop
                        // breaks even for a retryable code. Codes listed in IsRetry stop at once,
                        // and any code not listed there, unknown ones included, is retried.
                        if ((requestIndex < RequestRetryCountMax) && IsRetry(sigTSResult))
                        {
                            Thread.Sleep(RetryWaitMillisec);
                            _logger.Information("Sign: retry");
                            continue;
                        }
                        break;
                    }
                    // A failed final code is returned as a value, not thrown, and no file is
                    // written; the Disposer still releases everything on this return.
                    if (sigTSResult != AsdtstResult.ASDTST_RESULT_SUCCESS)
                        return sigTSResult;
                    // This runs only on success, while the response still holds the token buffer
                    // inside the using block. An empty token or a failed copy or write gives null.
                    if (GetTSTokenBytes(response.Struct.token, outputTimestampTokenPath) == null)
                    {
                        throw new OutputFileOpenException($"タイムスタンプトークンを出力できませんでした。({outputTimestampTokenPath})");
                    }
                }
            }

            _logger.Information(GetType().Name + "." + MethodBase.GetCurrentMethod().Name + " end");

            return sigTSResult;
        }

        //------------------------------Helper-----------------------------

        //リトライ処理判定
        private static bool IsRetry(int errorCode)
        {
            // This is a deny list: success, the two extension warnings, and argument,
            // configuration, authentication, document or damaged-library errors that an identical
            // repeat cannot change. Every other code falls to default and is retried.
            switch (errorCode)
            {
                //リトライ無のケース
                case AsdtstResult.ASDTST_RESULT_SUCCESS:							//処理が正常に終了
                case AsdtstResult.ASDTST_E_NOT_ENOUGH_BUF:						//バッファ長不足
                case AsdtstResult.ASDTST_E_TOO_LONG_ARG_STRING:					//引数の文字列長が規定長超過
                case AsdtstResult.ASDTST_E_INVALID_POINTER:						//不正なポインタ
                case AsdtstResult.ASDTST_E_INVALID_ADDRESS:						//サーバーアドレスが不正
                case AsdtstResult.ASDTST_E_PROXY_AUTH:							//プロキシ認証エラー
                case AsdtstResult.ASDTST_E_SERVER_AUTH:							//ユーザー認証エラー
                case AsdtstResult.ASDTST_E_INVALID_LICENSE_HANDLE:				//不正なライセンスファイルオブジェクト
                case AsdtstResult.ASDTST_W_EXTEND_SKIPPED:						//延長対象全てにおいて延長呼び出しをしなかった
                case AsdtstResult.ASDTST_W_EXTEND_PARTIALLY_SKIPPED:				//延長対象いずれかにおいて延長呼び出しをしなかった
                case AsdtstResult.ASDTST_E_INVALID_PDF_DOC_HANDLE:				//不正なドキュメントハンドル
                case AsdtstResult.ASDTST_E_PDF_OUTPUT_BUFFER_IS_SMALL:			//出力ファイル用のメモリ不足
                case AsdtstResult.ASDTST_E_PDF_INVALID_NETWORK_OUTPUT_TO_FILE:	//出力用ドキュメントハンドル使用済み
                case 3100:														//不正なタイムゾーンID
                case 3101:														//不正なタイムゾーンの差分
                case 3102:														//不正な一時ファイルディレクトリ
                case 3103:														//不正なタイムスタンプ生成ポリシー
                case 3104:														//不正な印影タイプ
                case 3105:														//不正な印影の透過度
                case 3106:														//不正な原点形式
                case 3107:														//不正な単位
                case 3108:														//不正な印影の日付フォーマット番号
                case 3109:														//不正な印影の時刻フォーマット番号
                case 3110:														//不正なリンカブル指定
                case 3111:														//不正なプロキシ設定の形式
                case 3112:														//プロキシのユーザ認証ダイアログ使用設定が不正
                case 3113:														//プロキシのユーザ認証の親ダイアログのウィンドウハンドルが不正
                case 3114:														//不正なプロキシサーバアドレス
                case 3115:														//プロキシサーバのユーザ認証のドメインが長すぎる
                case 3116:														//プロキシサーバのユーザ認証のユーザが長すぎる
                case 3117:														//プロキシサーバのユーザ認証のパスワードが長すぎる
                case 3131:														//指定されたページが存在しない
                case 3132:														//ページからはみ出す位置
                case 3133:														//DLLの破損
                case AsdtstResult.ASDTST_E_PDF_NOT_SUPPORT_SECURITY:				//サポートされていないセキュリティ
                case AsdtstResult.ASDTST_E_PDF_NOT_SUPPORT_SECURITY_REVISION:	//サポートされていない標準セキュリティリビジョン
                case AsdtstResult.ASDTST_E_PDF_NOT_SUPPORT_SECURITY_KEY_LENGTH:	//サポートされていない標準セキュリティの鍵長
                    return false;
                default:
                    // Because the default is true, a newly added native error code is retried up
                    // to the attempt limit unless it is added to the list above.
                    return true;
            }

        }

        //導出したタイムスタンプをファイルに出力
        private static byte[] GetTSTokenBytes(ASDTSTTimeStampToken token, string path)
        {
            // A null pointer or zero length returns null before the path is touched, so no file is
            // created.
            if ((token.buf == IntPtr.Zero) || (token.buf_len == 0))
                return null;
            try
            {
                byte[] result = new byte[token.buf_len];
                // buf_len is cast to int for Marshal.Copy; the array was sized from the same
                // value, so the copy length and the array length always match.
                Marshal.Copy(token.buf, result, 0, (int)token.buf_len);
                try
                {
                    // A null or empty path copies the token but writes nothing, and
                    // File.WriteAllBytes replaces any file already at the path.
                    if (!String.IsNullOrEmpty(path))
                        File.WriteAllBytes(path, result);
                }
                catch
                {
                    //出力失敗時はnullを返す
                    return null;
                }
                return result;
            }
            catch
            {
                // The outer catch covers the allocation and the copy, turning any failure there
                // into null.
                return null;
            }
        }

        private static readonly BaseLogger _logger = BaseLogger.GetInstance();
    }
}
