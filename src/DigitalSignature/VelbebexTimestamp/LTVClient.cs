/*
 * Stamps a PDF by calling the native PDF timestamp library. Sign first checks the paths. It then
 * opens its native resources (a sync context, the input document, a proxy, an optional license and
 * a password source) and hands each one to a single Disposer. Around the native create call it
 * runs two nested loops. The inner loop reopens the output and repeats the request up to
 * RequestRetryCountMax more times for codes IsRetry accepts. The outer loop moves to the next
 * password row only on an imprint or nonce mismatch. The method returns the last native code,
 * where 1 means success, or 20100 when the output can't be opened.
 */
using PDFTimestampTypeA.Interop;
using PDFTimestampTypeA.Logging;
using PDFTimestampTypeA.Util;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// VelbebexTimestamp資料対策型PDFを扱うクラス
    /// </summary>
    public class LTVClient : TimestampClient
    {
        /// <summary>
        /// Shared by every instance. Each step of Sign writes a progress line here, and those lines
        /// are the only record of which attempt and which password row produced the result.
        /// </summary>
        private static readonly BaseLogger _logger = BaseLogger.GetInstance();
        #region フィールド

        /// <summary>
        /// Location of the assembly that holds this class, resolved once when the type initializes.
        /// </summary>
        private static readonly string s_exeFilePath = Assembly.GetExecutingAssembly().Location;
        /// <summary>
        /// The default password list is looked for in this directory, so it follows the library
        /// file and not the current working directory.
        /// </summary>
        private static readonly string s_exeDirectoryPath = Path.GetDirectoryName(s_exeFilePath);

        /// <summary>
        /// PDFPasswordファイルからのパスワード読み込みを扱います。
        /// 暗号化されたPDFファイルに対応する
        /// 読み込みに必要なUserもしくはOwnerのパスワードリストファイルのパスを格納します。
        /// </summary>
        public string PasswordListFilePath { get; set; } = Path.Combine(s_exeDirectoryPath, "PDFTimeStampTypeA-PW.txt");

        /// <summary>
        /// 印影の設定を提供します。
        /// </summary>
        public ImprintConfig ImprintConfig;

        /// <summary>
        /// タイムスタンプ付与時の処理モードを格納します
        /// </summary>
        public ProcessMode Mode
        {
            // Not set by either factory, so it keeps the enum default Create and a new stamp is
            // added unless the caller picks Extend.
            get;
            set;
        }
        /// <summary>
        /// タイムゾーンID
        /// 既定値は日本
        /// </summary>
        public uint TimeZoneId
        {
            // Copied into timezone_id only in Create mode; Extend sends no time zone at all.
            get;
            set;
        } = 22;

        /// <summary>
        /// 通信エラーコードを格納します。
        /// </summary>
        public int LastCommError
        {
            // Sign overwrites this after every native attempt. After a run it holds the value from
            // the final attempt, including zero when that attempt had no communication error.
            get;
            private set;
        }

        /// <summary>
        /// 暗号化されているPDFを読み込むためのパスワード。
        /// </summary>
        public string UserPassword { get; set; }

        /// <summary>
        /// 暗号化されているPDFを読み込むためのパスワード。
        /// </summary>
        public string OwnerPassword { get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// Private, so instances come only from the two factories, each of which fixes
        /// Authentication together with its credentials. The base constructor rejects an empty or
        /// non-absolute URL.
        /// </summary>
        private LTVClient(string timestampServerUrl) : base(timestampServerUrl)
        {
        }

        /// <summary>
        /// ライセンスファイルを使用したクラスのインスタンスを生成します。
        /// 指定したタイムスタンプサーバURLと、ライセンスファイルのパス、ライセンスファイルのパスワードを使用します。
        /// </summary>
        /// <param name="timestampServerURL">タイムスタンプサーバのURL</param>
        /// <param name="licenseFilePath">ライセンスファイルのパス</param>
        /// <param name="licensePassword">ライセンスファイルのパスワード</param>
        /// <returns>LTVClientのインスタンス</returns>
        public static LTVClient CreateUseLicenseFile(string timestampServerURL, string licenseFilePath, string licensePassword)
        {
            // The object initializer runs the validating base setters in order. An empty path, a
            // license file that doesn't exist or an empty password throws here, and no instance is
            // returned.
            return new LTVClient(timestampServerURL)
            {
                Authentication = Authentication.LicenseFile,
                LicenseFilePath = licenseFilePath,
                LicenseFilePassword = licensePassword
            };
        }

        /// <summary>
        /// Basic認証を使用したクラスのインスタンスを生成します。
        /// 指定したタイムスタンプサーバURLと、Basic認証ユーザ名とパスワード。
        /// </summary>
        /// <param name="serverUrl">Basic認証にあるサーバURL</param>
        /// <param name="basicUser">Basic認証のユーザ名</param>
        /// <param name="basicUserPassword">Basic認証のパスワード</param>
        /// <returns>LTVClientのインスタンス</returns>
        public static LTVClient CreateUseBasicAuth(string serverUrl, string basicUser, string basicUserPassword)
        {
            // An empty user name or password throws from the base setters. The credentials reach
            // the native library only later, inside Sign.
            return new LTVClient(serverUrl)
            {
                Authentication = Authentication.Basic,
                BasicUser = basicUser,
                BasicUserPassword = basicUserPassword
            };
        }

        #endregion

        #region メソッド

        /// <summary>
        /// タイムスタンプを付与します。
        /// </summary>
        /// <param name="inputPDFPath">出力元のPDFのパス</param>
        /// <param name="outputPDFPath">出力先PDFのパス</param>
        /// <param name="overwriteOutput">出力先PDFの上書き指定</param>
        /// <returns>出力値</returns>
        public int Sign(string inputPDFPath, string outputPDFPath, bool overwriteOutput)
        {
            _logger.Information($"{GetType().Name}.{MethodBase.GetCurrentMethod().Name} start");
            // VelbebexPDF LTV と VelbebexPDF LTV延伸のラッパーメソッド
            try
            {
                // All argument checks happen before any native resource is opened. Any failure of
                // the existence check is rethrown as InputFileOpenException with the original
                // exception kept as the inner one.
                FilePathHelper.EnsureFileExists(inputPDFPath);
            }
            catch (Exception ex)
            {
                throw new InputFileOpenException("タイムスタンプ付与対象のPDFファイルが開けません。", ex);
            }

            _logger.Information($"ensure input file. ({inputPDFPath})");

            // Null gets its own ArgumentNullException, so the format check below only ever sees
            // non-null paths.
            if (outputPDFPath == null)
            {
                throw new ArgumentNullException(nameof(outputPDFPath), "出力ファイルパスが指定されていません。");
            }

            if (!FilePathHelper.IsValidPath(outputPDFPath))
            {
                throw new ArgumentException("出力ファイルパスの形式が不正です。");
            }

            _logger.Information($"output file is valid. ({outputPDFPath})");

            // Starts at -1, which is not a native result (success is 1). It is the value returned
            // if the request loop never runs, for example when RequestRetryCountMax is below zero.
            int errorCode = -1;

            // Each handle created below is handed to this Disposer right after it succeeds, so
            // they all share one lifetime that ends when this block is left by return, by
            // exception or normally.
            using (var d = new Disposer())
            {
                TSSyncContext syncContext = null;
                try
                {
                    // Joins a fixed prefix with the process id padded to five digits. For example,
                    // process 812 gives "PDFTimeStampTypeA 00812", so processes running at the
                    // same time use different names.
                    var exeId = $"PDFTimeStampTypeA {Process.GetCurrentProcess().Id:D5}";
                    syncContext = TSSyncContext.Create(exeId, 0);
                }
                catch (Exception ex)
                {
                    throw new SyncTSException("タイムスタンプ秒数インターバルの同期に失敗しました。", ex);
                }
                d.Add(syncContext);
                _logger.Information("timestamp context created.");
                #region 入力

                // Opened once and shared by every attempt and every password row below; only the
                // output is reopened for each attempt.
                int inputReturnNum = VelbebexPdfHandle.GetInputHandle(inputPDFPath, out VelbebexPdfHandle inputPDFHandle);
                // The parse result is ignored. The out string only feeds the log and exception
                // text, while the check below compares the raw number.
                AsdtstErrorCodesUtil.TryToStringParse(inputReturnNum, out string inputErrorCode);
                var inputReturnValueName = $"method GetInputHandle return {inputErrorCode}";
                _logger.Information(inputReturnValueName);
                // Any value other than 1 (ASDTST_NOERROR) is a failure; the exception carries the
                // log text with the code name.
                if (inputReturnNum != (int)AsdtstErrorCodes.ASDTST_NOERROR)
                {
                    throw new InputFileOpenException(inputReturnValueName);
                }

                d.Add(inputPDFHandle);
                _logger.Information("open input file.");

                #endregion

                #region プロキシ設定

                ProxyHandle proxy = null;
                try
                {
                    // The base ProxyConfig (no proxy unless SetProxyConfig was called) is
                    // converted into the native struct and then into a handle. That one handle is
                    // used for both the timestamp request and the CRL settings.
                    proxy = ProxyHandle.Create(ProxyConfig.CreateNativeProxy(Proxy));
                }
                catch (Exception ex)
                {
                    throw new ProxyHandleCreateException("インターネット接続のプロキシ設定に失敗しました。", ex);
                }
                d.Add(proxy);
                _logger.Information("proxy setting.");

                #endregion

                #region 認証、ライセンス設定
                // Stays null in Basic mode. It is dereferenced only when Authentication is
                // LicenseFile, where the loader has set it.
                VelbebexLicenseHandle license = null;
                switch (this.Authentication)
                {
                    case Authentication.LicenseFile:
                        var licenseFileName = LicenseFilePath;
                        var licensePassword = LicenseFilePassword;
                        // The base setters already checked that the path exists and the password
                        // is not empty, so a failure here comes from the native loader itself.
                        int licenseReturnNum = VelbebexLicenseHandle.LoadLicenseFile(licenseFileName, licensePassword, out license);
                        AsdtstErrorCodesUtil.TryToStringParse(licenseReturnNum, out string licenseErrorCode);
                        var licenseReturnValueName = $"method LoadLicenseFile return {licenseErrorCode}";

                        _logger.Information(licenseReturnValueName);

                        if (licenseReturnNum != (int)AsdtstErrorCodes.ASDTST_NOERROR)
                        {
                            throw new LicenseFileLoadException("ライセンスファイルの設定に失敗しました。" + licenseReturnValueName);
                        }

                        d.Add(license);
                        _logger.Information("license file loaded.");
                        break;

                    case Authentication.Basic:
                        // The credentials go to the native side through a call that returns only a
                        // status code. The create call later selects COMM_TYPE_ANLIB and passes no
                        // license handle.
                        int authReturnNum = SetBasicAuthUser(BasicUser, BasicUserPassword);
                        AsdtstErrorCodesUtil.TryToStringParse(authReturnNum, out string authErrorCode);
                        var authReturnValueName = $"method SetBasicAuthUser return {authErrorCode}";
                        _logger.Information(authReturnValueName);
                        if (authReturnNum != (int)AsdtstErrorCodes.ASDTST_NOERROR)
                        {
                            throw new AuthUserBasicSetException("Basic認証のログイン設定に失敗しました。" + authReturnValueName);
                        }
                        _logger.Information("set basic user info.");
                        break;
                }

                #endregion

                #region パスワード処理
                PdfPasswordManager passManager = null;
                try
                {
                    // Starts with the caller's OwnerPassword and UserPassword, which the first
                    // pass of the password loop uses. Failures in construction and in file reading
                    // are both wrapped as PasswordManagerException.
                    passManager = new PdfPasswordManager(OwnerPassword, UserPassword);
                    var passwordFilePath = PasswordListFilePath;
                    // A missing list file is not an error; the manager then has only its built-in
                    // empty-string entry to fall back on.
                    if (File.Exists(passwordFilePath))
                    {
                        passManager.ReadPasswordListFile(passwordFilePath);
                        _logger.Information("password file loaded.");
                    }
                }
                catch (Exception ex)
                {
                    throw new PasswordManagerException("パスワードリストファイルの読み込み中に問題が発生しました。", ex);
                }
                d.Add(passManager);
                // Used only in log lines. Row 1 is the caller's passwords, row 2 the empty-string
                // entry, and row 3 onward the file lines in order.
                var passwordIndex = 1;

                #endregion

                // 上書き設定は呼び出し側の指定値をそのまま渡して、判定を委ねます。
                _logger.Information($"overwrite = {overwriteOutput}");

                // Each pass runs the request loop with the password currently loaded in
                // passManager. MoveNextPassword at the bottom loads the next entry and ends the
                // loop once the list is used up. With a two-line file, the passes use the caller's
                // passwords, then empty, then line one, then line two: at most four passes.
                do
                {
                    _logger.Information($"password list row index [{passwordIndex}]");
                    // requestCount runs from 0 to RequestRetryCountMax inclusive. The default of 5
                    // therefore allows six attempts, with at most five waits of RetryWaitMillisec
                    // (50 seconds in all).
                    for (int requestCount = 0; requestCount <= RequestRetryCountMax; requestCount++)
                    {
                        _logger.Information($"try count[{requestCount + 1}]");
                        // The output is reopened for every attempt and closed by the using below
                        // before the next one. The caller's overwrite flag is passed through
                        // unchanged each time.
                        int outputReturnNum = VelbebexPdfHandle.GetOutputHandle(outputPDFPath, overwriteOutput, out VelbebexPdfHandle outputPDFHandle);
                        AsdtstErrorCodesUtil.TryToStringParse(outputReturnNum, out string outputErrorCode);
                        var outputReturnValueName = $"method GetOutputHandle return {outputErrorCode}";
                        _logger.Information(outputReturnValueName);

                        if (outputReturnNum != (int)AsdtstErrorCodes.ASDTST_NOERROR)
                        {
                            // Reports this failure by return value, not by exception, and tries no
                            // further password rows. The enclosing using blocks still end on this
                            // return.
                            return AsdtstErrorCode.OUTPUT_FILE_OPEN_ERROR;
                        }
                        _logger.Information("open output file.");
                        using (outputPDFHandle)
                        {
                            #region 実際の署名
                            // Basic mode uses COMM_TYPE_ANLIB with a zero license handle.
                            // License-file mode uses COMM_TYPE_SAMLIB with the loaded license.
                            var commType = Authentication == Authentication.Basic ? E_COMM_TYPE.COMM_TYPE_ANLIB : E_COMM_TYPE.COMM_TYPE_SAMLIB;
                            IntPtr licenseHandle = Authentication == Authentication.Basic ? IntPtr.Zero : license.Handle;
                            // These parameter structs are rebuilt on every attempt. Each attempt
                            // therefore reads the current output handle and the password handle as
                            // MoveNextPassword last set it.
                            var commParams = new ASDTSTPDFCommParams
                            {
                                address = TimestampServerURL,
                                comm_timeout = (uint)RequestTimeout,
                                proxy = proxy.Handle,
                            };
                            var inputParams = new ASDTSTPDFInputFileParamsEx2
                            {
                                doc = inputPDFHandle.Handle,
                                password = passManager.Handle,
                            };
                            var outputParams = new ASDTSTPDFOutputFileParams
                            {
                                doc = outputPDFHandle.Handle,
                            };
                            // CRL retrieval reuses the request timeout and the same proxy handle
                            // as the timestamp request.
                            var crlParams = new ASDTSTPDFCRLCommParams
                            {
                                comm_timeout = RequestTimeout,
                                proxy = proxy.Handle
                            };
                            // Records the name of the native function called; it is used only in
                            // the log line.
                            var callApi = string.Empty;
                            switch (this.Mode)
                            {
                                case ProcessMode.Create:
                                    // Each mode fixes its own policy, which the caller can't
                                    // change. A new stamp is checked with
                                    // VERIFY_TST_WITH_TSA_CERT_ALONE; Extend below uses
                                    // VERIFY_WITHOUT_CRL.
                                    E_TIMESTAMP_CREATION_POLICY policy = E_TIMESTAMP_CREATION_POLICY.VERIFY_TST_WITH_TSA_CERT_ALONE;
                                    var timeZone = new ASDTSTAPPTimeZone
                                    {
                                        timezone_id = TimeZoneId,

                                    };
                                    // The imprint settings are converted on every attempt. Only
                                    // Create sends an imprint and a time zone.
                                    var imprintParams = ImprintConfig.CreateNativeImprint(this.ImprintConfig);
                                    var input = new ASDTSTPDFCreationParamsEx4
                                    {
                                        commtype = commType,
                                        license = licenseHandle,
                                        comm = commParams,
                                        policy = policy,
                                        input_file = inputParams,
                                        output_file = outputParams,
                                        timezone = timeZone,
                                        imprint = imprintParams,
                                        crl_comm = crlParams
                                    };
                                    // Both native calls use E_GENERATION_MODE.NORMAL and a zero
                                    // last argument. The out handle values are not read
                                    // afterwards.
                                    errorCode = AsdtstpdflibwDllNative.ASDTSTPDFCreateTimeStampEx4(E_GENERATION_MODE.NORMAL, ref input, out int handle, IntPtr.Zero);
                                    callApi = nameof(AsdtstpdflibwDllNative.ASDTSTPDFCreateTimeStampEx4);
                                    break;
                                case ProcessMode.Extend:
                                    policy = E_TIMESTAMP_CREATION_POLICY.VERIFY_WITHOUT_CRL;
                                    var inputLTV = new ASDTSTPDFLTVCreationParamsEx
                                    {
                                        commtype = commType,
                                        license = licenseHandle,
                                        comm = commParams,
                                        policy = policy,
                                        input_file = inputParams,
                                        output_file = outputParams,
                                        crl_comm = crlParams
                                    };
                                    errorCode = AsdtstpdflibwDllNative.ASDTSTPDFCreateLTVTimeStampEx2(E_GENERATION_MODE.NORMAL, ref inputLTV, out int handleLTV, IntPtr.Zero);
                                    callApi = nameof(AsdtstpdflibwDllNative.ASDTSTPDFCreateLTVTimeStampEx2);
                                    break;
                            }
                            #endregion

                            AsdtstErrorCodesUtil.TryToStringParse(errorCode, out string apiErrorCode);
                            var apiResult = $"method {callApi} return {apiErrorCode}({ErrorMessage.GetErrorMessage(errorCode)})";
                            // Read right after the call, so it belongs to this attempt. It is
                            // stored in LastCommError and added to the log only when it is
                            // non-zero.
                            var commError = AsdtstDllNative.ASDTSTGetLastCommError();
                            LastCommError = commError;
                            if (commError != 0)
                            {
                                AsdtstErrorCodesUtil.TryToStringParse(commError, out string lastCommErrorCode);
                                apiResult += $", LastCommError {lastCommErrorCode}){ErrorMessage.GetErrorMessage(commError)})";
                            }
                            _logger.Information(apiResult);
                            // Three codes count as success: 1 and the two xref-not-found codes.
                            // All three save the request time and end the retry loop. Sign returns
                            // the code as it stands, so callers see 3002 or 3003 in those cases.
                            switch (errorCode)
                            {
                                case (int)AsdtstErrorCodes.ASDTST_NOERROR:
                                case (int)AsdtstErrorCodes.ASDTST_FIND_XREF_FAILED:
                                case (int)AsdtstErrorCodes.ASDTST_FIND_XREF_FAILED_EX:
                                    // 署名成功時にタイムスタンプ要求時刻を保存します。
                                    syncContext.SaveRequestTime();
                                    _logger.Information("method TSSaveRequestTime called.");
                                    break; // 成功
                                default:
                                    // Retries only while attempts remain and IsRetry accepts the
                                    // code. On the last attempt any error falls through and ends
                                    // the loop with that code.
                                    if (requestCount < RequestRetryCountMax && IsRetry(errorCode))
                                    {
                                        _logger.Information($"wait {RetryWaitMillisec} ms");
                                        Thread.Sleep(RetryWaitMillisec);
                                        // continue leaves the using block, so the output handle is
                                        // released before the next attempt reopens it.
                                        continue;
                                    }
                                    break; // 失敗 
                            }
                            // Reached after success or a final failure, and leaves the retry loop;
                            // only the continue above skips it.
                            break;
                        }
                    }
                    // Only these two codes, which IsRetry never retries, move on to the next
                    // password row. Every other result, success included, ends the work.
                    if (errorCode != (int)AsdtstErrorCodes.ASDTST_NOT_MATCH_IMPRINT
                        && errorCode != (int)AsdtstErrorCodes.ASDTST_NOT_EQUAL_NONCE)
                    {
                        break; // 終了
                    }
                    // 対象のエラーが返却された場合はパスワードリストの次行を試行する
                    passwordIndex++;
                    _logger.Information("password next.");
                }
                while (passManager.MoveNextPassword());
            }
            _logger.Information($"{GetType().Name}.{MethodBase.GetCurrentMethod().Name} end");
            // If every password row ends in one of the two mismatch codes, the code from the last
            // row is returned.
            return errorCode;
        }

        /// <summary>
        /// Decides whether a failed attempt is repeated. Every member of AsdtstErrorCodes is listed
        /// below, so only numbers outside that enum return true. A member added to the enum is
        /// retried until it is also added here.
        /// </summary>
        private static bool IsRetry(int errorCode)
        {
            switch (errorCode) // リトライしない
            {
                // Sign handles these three as success before calling here, so it never reaches
                // IsRetry with them.
                case (int)AsdtstErrorCodes.ASDTST_NOERROR:
                case (int)AsdtstErrorCodes.ASDTST_CONN_FAILED:
                case (int)AsdtstErrorCodes.ASDTST_NOTHING_DATA:
                case (int)AsdtstErrorCodes.ASDTST_CAST_ERROR:
                case (int)AsdtstErrorCodes.ASDTST_BASIC_AUTH_ERROR:
                case (int)AsdtstErrorCodes.ASDTST_BASIC_AUTH_USER_ERROR:
                case (int)AsdtstErrorCodes.ASDTST_NOT_BASIC_AUTH_HEADER:
                case (int)AsdtstErrorCodes.ASDTST_NOT_EXIST_INFO:
                case (int)AsdtstErrorCodes.ASDTST_FIND_XREF_FAILED:
                case (int)AsdtstErrorCodes.ASDTST_FIND_XREF_FAILED_EX:
                case (int)AsdtstErrorCodes.ASDTST_NOT_CONSIST_HASH:
                case (int)AsdtstErrorCodes.ASDTST_VERIFY_CRL_FAILED:
                case (int)AsdtstErrorCodes.ASDTST_VERIFY_CRL_FAILED_GET_OTSP_CRL:
                case (int)AsdtstErrorCodes.ASDTST_NOT_VALID_CADES_HASH:
                case (int)AsdtstErrorCodes.ASDTST_UNKOWN_ALGORITHM:
                case (int)AsdtstErrorCodes.ASDTST_NOT_PARSE_CERT_FIELD:
                case (int)AsdtstErrorCodes.ASDTST_NOT_PARSE_SPROPS_FIELD:
                case (int)AsdtstErrorCodes.ASDTST_NOT_SUPPORT_PARSE_FIELD:
                case (int)AsdtstErrorCodes.ASDTST_NOT_EXIST_VERIFY_INFO:
                case (int)AsdtstErrorCodes.ASDTST_NOT_f_OBJECT_PIECES:
                case (int)AsdtstErrorCodes.ASDTST_VERIFY_CERTCHAIN_FAILED:
                case (int)AsdtstErrorCodes.ASDTST_VERIFY_CERT_FAILED:
                case (int)AsdtstErrorCodes.ASDTST_INVALID_CERT:
                case (int)AsdtstErrorCodes.ASDTST_NOT_FOUND_CA_CERT:
                case (int)AsdtstErrorCodes.ASDTST_NOT_REGISTRATION_POLICY_ID:
                case (int)AsdtstErrorCodes.ASDTST_NOT_VELBEBEX:
                case (int)AsdtstErrorCodes.ASDTST_VERIFY_TSINFO_EXPIRED:
                case (int)AsdtstErrorCodes.ASDTST_NOT_FOUND_TS_EXTRNL_CERTINFO:
                case (int)AsdtstErrorCodes.ASDTST_OTHER_VERIFY_ERROR:
                case (int)AsdtstErrorCodes.ASDTST_NOT_f_TSA_PUBKEY_PIECES:
                case (int)AsdtstErrorCodes.ASDTST_NOT_CONSIST_PUBKEYTYPE:
                case (int)AsdtstErrorCodes.ASDTST_INCORRECT_HTTP_HEADER:
                case (int)AsdtstErrorCodes.ASDTST_NOT_SUPPORT_HASH_ALGORITM:
                case (int)AsdtstErrorCodes.ASDTST_NOT_INFO_HASH_ALGORITHM:
                case (int)AsdtstErrorCodes.ASDTST_NOT_MATCH_HASH_ALGORITHM:
                case (int)AsdtstErrorCodes.ASDTST_NOT_ALLOWED_TIMESTAMP_POLICY:
                case (int)AsdtstErrorCodes.ASDTST_NOT_INFO_TIMESTAMP_POLICY:
                // Not retried with the same password; Sign tries the next password row for these
                // two instead.
                case (int)AsdtstErrorCodes.ASDTST_NOT_MATCH_IMPRINT:
                case (int)AsdtstErrorCodes.ASDTST_NOT_EQUAL_NONCE:
                    return false;
                default: // リトライする
                    return true;
            }
        }
        #endregion
    }
}
