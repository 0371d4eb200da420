/*
 * Runs one timestamp operation per process and turns its outcome into an exit code. Main parses
 * the arguments, applies the log settings and registers the three native DLLs with their interop
 * classes. It then dispatches on the process mode to SignAsBES, SignAsLTV or
 * ExtractTimestampToken. Each of those builds a client, copies settings from CmdArgs and the
 * registry, and returns the library result, where 1 means success. GetReturnCode, or the
 * negated-code rule for -asdtserr, maps that result to the exit code. Exceptions also end in exit
 * codes, and on failure the finally block can write a Shift_JIS message file before old logs are
 * pruned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Win32;
using PDFTimestampTypeA;
using PDFTimestampTypeA.DigitalSignature;
using PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp;
using PDFTimestampTypeA.Interop;
using PDFTimestampTypeA.Logging;
using PDFTimestampTypeA.Util;


/// <summary>
/// Static entry class with no instance state: the paths and registry locations are computed once at
/// type load, and every Read* method reads the same subkey under Registry.LocalMachine.
/// </summary>
class Program
{
    /// <summary>
    /// Main reads HasLastError and LastErrorForPscanServ from this same instance when it composes
    /// the message file.
    /// </summary>
    private static readonly BaseLogger _logger = BaseLogger.GetInstance();

    // このプロセスが起動しているEXEのファイルパス。
    private static readonly string s_exeFilePath = Assembly.GetExecutingAssembly().Location;

    // このプロセスが起動しているディレクトリのパス。
    private static readonly string s_exeDirectoryPath = Path.GetDirectoryName(s_exeFilePath);

    // デフォルトのログディレクトリパス。（EXEの実行ディレクトリ直下。）
    private static readonly string s_logDirectoryPathDefault = Path.Combine(s_exeDirectoryPath, "log");

    // ログファイル名に使うプレフィックス。
    private const string s_logFileNamePrefix = "PDFTimestampTypeA";

    // ログファイルの排他制御用のMutex名。
    private const string s_mutexName = "PDFTimestampTypeA_LogMutex";

    // デバッグログ出力フラグがOFFの値。
    private const int DebugLogFlagOff = 0;

    // レジストリのメインキー
    private static readonly RegistryKey s_RegistryMainKey = Registry.LocalMachine;

    // レジストリのサブキー
    private static readonly string s_RegistrySubKeyName = @"SOFTWARE\WOW6432Node\NorleRix\lib\Timestamp";

    // Basic認証のファイルパス。
    private static readonly string s_filePathBasicAuth = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
        , @"NorleRix\PscanServ\TimestampBasicAuth.txt");

    #region アプリケーションのエラーコード

    // アプリケーションのエラーコード。

    // 成功。
    private enum AppErrorCodes : int
    {
        /// <summary>
        /// The -asdtserr branch of Main also exits 0 on success, so both exit-code schemes agree
        /// that 0 means success.
        /// </summary>
        OK = 0,

        // ファイル入力エラー。
        ERR_TIMESTAMP_FILE_INPUT_OPEN = 3,

        // 存在しないページ番号。
        ERR_TIMESTAMP_PAGE_EXIST = 4,

        // ページ超過。
        ERR_TIMESTAMP_PAGE_OVER = 5,

        // 文書を開く際のパスワード不正。
        ERR_TIMESTAMP_PASSWORD_USER = 6,

        // 許諾を変更する際のパスワード不正。
        ERR_TIMESTAMP_PASSWORD_OWNER = 7,

        // 出力先に指定したファイルが存在する状態で上書き禁止。
        ERR_TIMESTAMP_OVERWRITE_EXIST = 8,

        // その他。
        ERR_OTHER = 9,

        // 証明書に問題があったが、延長・付与を行った。
        ERR_CERT_VALIDATION = 10,

        // 有効期間が不足している証明書を使って署名されたタイムスタンプがある状態で、LTV延長を行った。
        ERR_CANT_EXTEND_VALIDITY_PRIOD = 11,

        // LTV風を行おうとしたら、該当のPDFは延長不可能な状態だった。
        ERR_EXIST_OF_TIMESTAMPS_CANT_EXTEND = 12,

        // 署名形式非対応
        ERR_SECURITY_UNSUPPORTED = 13,
    }

    #endregion

    // エントリポイント。
    private static int Main(string[] args)
    {
        // 処理結果。
        int result = 0;

        // 終了コード。
        int exitCode = (int)AppErrorCodes.ERR_OTHER;

        // エラーメッセージの出力ファイル名。
        string errorMessageFilePath = string.Empty;

        // レジストリのデバッグフラグに応じてログの出力レベルを決める。
        BaseLogger.Threshold = ReadRegistryDebugLogFlag() > DebugLogFlagOff ? LogLevel.Debug : LogLevel.Warning;

        // The log threshold is set before this try, so it applies from the first log call.
        // Everything from argument parsing onward runs inside the try, so a bad argument or a
        // failed load still ends in an exit code rather than an unhandled exception.
        try
        {
            // Parsing throws ArgumentException for an unknown option. Because errorMessageFilePath
            // is assigned only on the next line, such a failure writes no message file and exits
            // with -1.
            CmdArgs cmdArgs = CmdArgs.ParseCommandLineArgs(args);
            errorMessageFilePath = cmdArgs.ErrorMessageFilePath;

            // A -logdir value replaces the logger's directory before any mode runs; an empty or
            // missing value keeps the logger's own setting.
            if (!string.IsNullOrEmpty(cmdArgs.LogDirectoryPath))
            {
                BaseLogger.LogDirectory = cmdArgs.LogDirectoryPath;
            }

            // 利用するDLLのパス。
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // SyncTS64.dll sits directly in the application base directory, while the other two
            // DLLs are in its asdts-x64 subfolder. The current working directory plays no part.
            string asdtsDirectory = Path.Combine(baseDirectory, "asdts-x64");
            string syncTsDllPath = Path.Combine(baseDirectory, "SyncTS64.dll");
            string asdtstDllPath = Path.Combine(asdtsDirectory, "asdtst.dll");
            string asdtstpdflibwDllPath = Path.Combine(asdtsDirectory, "asdtstpdflibw.dll");

            // DLLと、そのDLLを呼ぶメソッドの組を登録する。
            List<DllLoader.DllLoaderElement> elements = new List<DllLoader.DllLoaderElement>();
            // Only public static methods are collected, so each interop class must declare its
            // native entry points that way to be paired with its DLL.
            BindingFlags flags = BindingFlags.Static | BindingFlags.Public;

            elements.Add(new DllLoader.DllLoaderElement(syncTsDllPath, typeof(SyncTS64DllNative).GetMethods(flags)));
            elements.Add(new DllLoader.DllLoaderElement(asdtstDllPath, typeof(AsdtstDllNative).GetMethods(flags)));
            elements.Add(new DllLoader.DllLoaderElement(asdtstpdflibwDllPath, typeof(AsdtstpdflibwDllNative).GetMethods(flags)));

            // Registration happens once, before the mode switch, so every client call below runs
            // after DllLoader.Initialize has received all three pairs.
            DllLoader.Initialize(elements);

            // The mode comes from CmdArgs, which defaults to LTVCreate when no -ltv, -an or
            // -extract flag was given.
            switch (cmdArgs.ProcessMode)
            {
                case ProcessModes.BES:
                    {
                        int lastCommError;
                        result = SignAsBES(cmdArgs, out lastCommError);

                        // With -asdtserr the raw library codes are returned negated instead of
                        // AppErrorCodes values. Result 1 exits 0; otherwise a nonzero
                        // communication error takes precedence over the result. For example,
                        // result 7 with lastCommError 0 exits -7, and the same result with
                        // lastCommError 12 exits -12.
                        if (cmdArgs.UseVelbebexLibraryErrorCode)
                        {
                            // アマノ付属ライブラリのエラーコードを負数で返す。
                            if (result == AsdtstResult.ASDTST_RESULT_SUCCESS)
                            {
                                exitCode = 0;
                            }
                            else if (lastCommError == 0)
                            {
                                exitCode = -result;
                            }
                            else
                            {
                                exitCode = -lastCommError;
                            }
                        }
                        else
                        {
                            // Without -asdtserr, BES results go through the same table as the
                            // other modes.
                            exitCode = GetReturnCode(result);
                        }
                        break;
                    }
                // Create and extend share one method; SignAsLTV reads ProcessMode itself to choose
                // the client mode and the log label.
                case ProcessModes.LTVCreate:
                case ProcessModes.LTVExtend:
                    result = SignAsLTV(cmdArgs);
                    exitCode = GetReturnCode(result);
                    break;
                case ProcessModes.ExtractTimestampToken:
                    result = ExtractTimestampToken(cmdArgs);
                    exitCode = GetReturnCode(result);
                    break;
                // Any ProcessModes value not handled here exits with ERR_OTHER (9) and leaves
                // result at 0.
                default:
                    exitCode = (int)AppErrorCodes.ERR_OTHER;
                    break;
            }
        }
        catch (TimestampException ex)
        {
            // A TimestampException supplies the exit code directly and bypasses GetReturnCode. The
            // log line is that code, its standard message, and the exception text in parentheses
            // when that text is present.
            result = ex.ErrorCode;
            exitCode = ex.ErrorCode;

            string message = string.Format("{0}: {1}", exitCode, ErrorMessage.GetErrorMessage(exitCode));
            if (!string.IsNullOrEmpty(ex.Message))
            {
                message = message + "(" + ex.Message + ")";
            }
            _logger.Error(message, ex);
        }
        catch (Exception ex)
        {
            // Any other exception, including the ArgumentException from parsing, exits with -1.
            // Setting result to -1 as well gives the finally block a failure value to test.
            result = -1;
            exitCode = -1;
            _logger.Error(ex.Message, ex);
        }
        finally
        {
            // タイムスタンプに失敗した場合は、エラーメッセージをファイルに出力する。
            if (!string.IsNullOrEmpty(errorMessageFilePath) && ErrorMessage.IsTimestampFailed(result))
            {
                // Writing the message file is wrapped so that a failure there cannot replace the
                // exit code already chosen.
                try
                {
                    // For negative exit codes the logger's last recorded error is used when one
                    // exists, because AppErrorCodes has no negative values. In every other case
                    // the text is looked up from result.
                    string message = (exitCode < 0 && _logger.HasLastError)
                        ? _logger.LastErrorForPscanServ
                        : ErrorMessage.GetErrorMessage(result);

                    // WriteAllText replaces any existing file rather than appending to it.
                    File.WriteAllText(errorMessageFilePath, message, Encoding.GetEncoding("shift_jis"));
                }
                catch (Exception)
                {
                    // エラーメッセージの出力に失敗しても無視する。
                }
            }

            // 古いログファイルを削除する。
            _logger.TryDeleteOldLogFiles(7);
        }

        // Runs after the finally block, so old-log cleanup happens on every path, failures
        // included.
        return exitCode;
    }

    // BESのタイムスタンプを取得する。
    private static int SignAsBES(CmdArgs cmdArgs, out int lastCommError)
    {
        // Label that starts every error log line that BuildErrorLogMessage builds for this
        // operation.
        string processName = "TST取得";

        string url = cmdArgs.Url;
        string login = cmdArgs.Login;
        string password = cmdArgs.Password;

        BESClient client = null;

        // A login that is a path is treated as a license file, except for the fixed basic-auth
        // file under CommonApplicationData, which holds the user ID. Any other login is taken as
        // the user ID itself. Reaching IsMatchPath with a null login throws ArgumentNullException,
        // which Main reports as exit code -1.
        if (FilePathHelper.IsPath(login) && !IsMatchPath(login, s_filePathBasicAuth))
        {
            // ライセンスファイルを使う。
            client = BESClient.CreateUseLicenseFile(url, login, password);
        }
        else
        {
            // Basic認証を使う。
            string userId = string.Empty;
            if (IsMatchPath(login, s_filePathBasicAuth))
            {
                // The reader fills userId from the file; the password still comes from -pass.
                BasicAuthFileReader reader = new BasicAuthFileReader(login);
                reader.Load(out userId);
            }
            else
            {
                userId = login;
            }
            client = BESClient.CreateUseBasicAuth(url, userId, password);
        }

        // The timeout and the retry limit are read from the registry on every run and fall back to
        // 15 and 10 when the values are absent.
        client.RequestTimeout = ReadRegistryRequestTimeout();
        client.RequestRetryCountMax = ReadRegistryRequestRetryCountMax();

        string proxyAddress = cmdArgs.ProxyAddress;
        string proxyUser = cmdArgs.ProxyUser;
        string proxyPassword = cmdArgs.ProxyPassword;
        // The proxy is configured only when an address is given; a proxy user and password without
        // an address have no effect.
        if (!string.IsNullOrEmpty(proxyAddress))
        {
            client.SetProxyConfig(proxyAddress, proxyUser, proxyPassword);
        }

        // Without -sha512 the client's own default hash setting is kept.
        if (cmdArgs.HashAlgorithmIsSHA512)
        {
            client.HashAlgorithm = HashType.SHA512;
        }

        // The client also receives the -asdtserr setting, which matches the negated exit-code rule
        // in Main.
        client.UseVelbebexErrorCode = cmdArgs.UseVelbebexLibraryErrorCode;

        if (cmdArgs.IsConnectionTestMode)
        {
            client.IsConnectionTestMode = true;
        }

        string extractedDataPath = cmdArgs.ExtractedDataPath;
        string timestampTokenOutputPath = cmdArgs.TimestampTokenOutputPath;

        // Uses the -f data path and the -tst output path. The communication error is read
        // immediately afterwards and handed back to Main through the out parameter.
        int result = client.Sign(extractedDataPath, timestampTokenOutputPath);
        lastCommError = client.LastCommError;

        // Only failures are logged, and the log line includes the communication error when it is
        // nonzero.
        if (result != AsdtstResult.ASDTST_RESULT_SUCCESS)
        {
            _logger.Error(BuildErrorLogMessage(processName, result, lastCommError), null);
        }

        return result;
    }

    // LTVの作成・延長を行う。
    private static int SignAsLTV(CmdArgs cmdArgs)
    {
        int result = -1;

        string processName = string.Empty;
        // The label depends on mode and visibility: create with a visible seal, create without
        // one, or extend.
        if (cmdArgs.ProcessMode == ProcessModes.LTVCreate)
        {
            if (cmdArgs.ImprintVisible)
            {
                processName = "印影";
            }
            else
            {
                processName = "LTV作成";
            }
        }
        else
        {
            processName = "LTV延長";
        }

        string url = cmdArgs.Url;
        string login = cmdArgs.Login;
        string password = cmdArgs.Password;

        LTVClient client = null;

        // Credential selection is the same as in SignAsBES, including the ArgumentNullException
        // for a null login.
        if (FilePathHelper.IsPath(login) && !IsMatchPath(login, s_filePathBasicAuth))
        {
            // ライセンスファイルを使う。
            client = LTVClient.CreateUseLicenseFile(url, login, password);
        }
        else
        {
            // Basic認証を使う。
            string userId = string.Empty;
            if (IsMatchPath(login, s_filePathBasicAuth))
            {
                BasicAuthFileReader reader = new BasicAuthFileReader(login);
                reader.Load(out userId);
            }
            else
            {
                userId = login;
            }
            client = LTVClient.CreateUseBasicAuth(url, userId, password);
        }

        // The command-line mode is mapped onto the client's ProcessMode; any mode other than
        // LTVExtend creates.
        client.Mode = cmdArgs.ProcessMode == ProcessModes.LTVExtend ? ProcessMode.Extend : ProcessMode.Create;
        client.RequestTimeout = ReadRegistryRequestTimeout();
        client.RequestRetryCountMax = ReadRegistryRequestRetryCountMax();

        string proxyAddress = cmdArgs.ProxyAddress;
        string proxyUser = cmdArgs.ProxyUser;
        string proxyPassword = cmdArgs.ProxyPassword;
        if (!string.IsNullOrEmpty(proxyAddress))
        {
            client.SetProxyConfig(proxyAddress, proxyUser, proxyPassword);
        }

        // Both document passwords default to empty strings in CmdArgs, so the client never
        // receives null here.
        client.OwnerPassword = cmdArgs.InFileSecOwner;
        client.UserPassword = cmdArgs.InFileSecUser;

        // The password list is passed only when the file exists. If neither the default file
        // beside the executable nor the file named by -pwlist exists, the list is skipped without
        // an error.
        if (File.Exists(cmdArgs.PasswordFilePath))
        {
            client.PasswordListFilePath = cmdArgs.PasswordFilePath;
        }

        // A document timestamp gets no ImprintConfig at all, so -type, -page, -x, -y, -date and
        // the other seal options are ignored when -docts is given.
        if (!cmdArgs.IsDocumentTimestamp)
        {
            client.ImprintConfig = new ImprintConfig(cmdArgs.ImprintVisible)
            {
                Type = cmdArgs.ImprintType,
                Transparency = cmdArgs.ImprintTransparency,
                PageNumber = cmdArgs.ImprintPageNumber,
                PointUnit = cmdArgs.ImprintUnit,
                PointOriginType = cmdArgs.ImprintOriginType,
                PointPositionX = cmdArgs.ImprintPointX,
                PointPositionY = cmdArgs.ImprintPointY,
                DateFormat = cmdArgs.ImprintDateFormat,
                TimeFormat = cmdArgs.ImprintTimeFormat,
                DisplayLinkable = cmdArgs.ImprintDisplayLinkable,
            };
        }

        // Set only for -utc; without it the client keeps its own TimeZoneId.
        if (cmdArgs.IsUtcTimeZone)
        {
            client.TimeZoneId = 10u;
        }

        string inputPdfPath = cmdArgs.InputPDFPath;
        string outputPdfPath = cmdArgs.OutputPdfPath;
        bool overwriteOutput = cmdArgs.OverwriteOutput;

        // Overwrite defaults to true and becomes false only with -not_overwrite.
        result = client.Sign(inputPdfPath, outputPdfPath, overwriteOutput);
        int lastCommError = client.LastCommError;

        // The two codes that GetReturnCode maps to ERR_CANT_EXTEND_VALIDITY_PRIOD and
        // ERR_EXIST_OF_TIMESTAMPS_CANT_EXTEND are logged as warnings, but they still produce the
        // nonzero exit codes 11 and 12.
        if (result != AsdtstResult.ASDTST_RESULT_SUCCESS)
        {
            string message = BuildErrorLogMessage(processName, result, lastCommError);

            // 延長できない状態での処理は警告扱いにする。
            if (result == AsdtstResult.ASDTST_W_EXTEND_PARTIALLY_SKIPPED || result == AsdtstResult.ASDTST_W_EXTEND_SKIPPED)
            {
                _logger.Warning(message);
            }
            else
            {
                _logger.Error(message, null);
            }
        }

        return result;
    }

    // ログ出力用のエラーメッセージを組み立てる。
    private static string BuildErrorLogMessage(string processName, int result, int lastCommError)
    {
        string resultName;
        AsdtstErrorCodesUtil.TryToStringParse(result, out resultName);

        // Builds comma-separated fields: the label, the code's symbolic name from
        // AsdtstErrorCodesUtil, and its text from ErrorMessage, as in "LTV延長,<name>,<text>".
        string message = processName + "," + resultName + "," + ErrorMessage.GetErrorMessage(result);

        // A nonzero communication error appends its own name and text as two more fields, five
        // fields in all.
        if (lastCommError != 0)
        {
            string commErrorName;
            AsdtstErrorCodesUtil.TryToStringParse(lastCommError, out commErrorName);
            message = message + "," + commErrorName + "," + ErrorMessage.GetErrorMessage(lastCommError);
        }

        return message;
    }

    // タイムスタンプトークンを抽出する。
    private static int ExtractTimestampToken(CmdArgs cmdArgs)
    {
        // -1 is only an initial value; the Extract call overwrites it.
        int result = -1;
        string processName = "TST抽出";

        // Extraction reuses -in and -out: the output path receives the extracted token rather than
        // a PDF, and no URL or credentials are needed.
        string inputPdfPath = cmdArgs.InputPDFPath;
        string outputPath = cmdArgs.OutputPdfPath;

        TimestampTokenClient client = new TimestampTokenClient();
        result = client.Extract(inputPdfPath, outputPath);

        if (result != AsdtstResult.ASDTST_RESULT_SUCCESS)
        {
            string message = ErrorMessage.GetErrorMessage(result);
            // This log format differs from BuildErrorLogMessage: label, raw code and text
            // separated by colons, with no symbolic name and no communication error.
            _logger.Error(string.Format("{0}  : {1} : {2}", processName, result, message), null);
        }

        return result;
    }

    // ライブラリの処理結果を、アプリケーションの終了コードに変換する。
    private static int GetReturnCode(int result)
    {
        // Library results are grouped into AppErrorCodes. For example, 20500 and 3453 both become
        // ERR_TIMESTAMP_PASSWORD_USER (6), and any unlisted code becomes ERR_OTHER (9).
        switch (result)
        {
            case AsdtstResult.ASDTST_RESULT_SUCCESS:
                return (int)AppErrorCodes.OK;
            case AsdtstResult.ASDTST_E_CAN_NOT_OPEN_FILE:
            case AsdtstErrorCode.INPUT_FILE_OPEN_ERROR:
            case AsdtstErrorCode.OUTPUT_FILE_OPEN_ERROR:
            case AsdtstErrorCode.HASH_CREATE_ERROR:
                return (int)AppErrorCodes.ERR_TIMESTAMP_FILE_INPUT_OPEN;
            case 3131:
                return (int)AppErrorCodes.ERR_TIMESTAMP_PAGE_EXIST;
            case 3132:
                return (int)AppErrorCodes.ERR_TIMESTAMP_PAGE_OVER;
            case AsdtstResult.ASDTST_E_PDF_USER_PASSWORD:
            case AsdtstErrorCode.PASSWORD_SET_ERROR:
                return (int)AppErrorCodes.ERR_TIMESTAMP_PASSWORD_USER;
            case AsdtstResult.ASDTST_E_PDF_OWNER_PASSWORD:
                return (int)AppErrorCodes.ERR_TIMESTAMP_PASSWORD_OWNER;
            case AsdtstResult.ASDTST_E_PDF_OUTPUT_FILE_ALREADY_EXISTS:
                return (int)AppErrorCodes.ERR_TIMESTAMP_OVERWRITE_EXIST;
            case 3155:
                return (int)AppErrorCodes.ERR_CERT_VALIDATION;
            case AsdtstResult.ASDTST_W_EXTEND_PARTIALLY_SKIPPED:
                return (int)AppErrorCodes.ERR_CANT_EXTEND_VALIDITY_PRIOD;
            case AsdtstResult.ASDTST_W_EXTEND_SKIPPED:
                return (int)AppErrorCodes.ERR_EXIST_OF_TIMESTAMPS_CANT_EXTEND;
            case 3401:
            case AsdtstResult.ASDTST_E_PDF_NOT_SUPPORT_SECURITY:
            case AsdtstResult.ASDTST_E_PDF_NOT_SUPPORT_SECURITY_REVISION:
            case AsdtstResult.ASDTST_E_PDF_NOT_SUPPORT_SECURITY_KEY_LENGTH:
                return (int)AppErrorCodes.ERR_SECURITY_UNSUPPORTED;
            default:
                return (int)AppErrorCodes.ERR_OTHER;
        }
    }

    // ログファイル名。（1時間単位。）
    private static string GetLogFileName()
    {
        // The name changes once an hour, so every run within the same hour shares one file name.
        return s_logFileNamePrefix + "_" + DateTime.Now.ToString("yyyyMMdd_HH") + ".log";
    }

    // プロセス内で使うログファイル名。（一意になる名前。）
    private static string GetInProcessLogFileName()
    {
        // Millisecond time plus a new GUID keeps the name unique even for processes started in the
        // same millisecond.
        return s_logFileNamePrefix + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + "-" + Guid.NewGuid().ToString() + ".log";
    }

    // レジストリからリクエストのタイムアウト値を読む。
    private static int ReadRegistryRequestTimeout()
    {
        object value = ReadRegistryValue(s_RegistryMainKey, s_RegistrySubKeyName, "ANTimeout");
        // The registry returns a REG_DWORD as int. A missing key, a missing value or any other
        // value type falls back to 15.
        if (value is int)
        {
            return (int)value;
        }
        return 15;
    }

    // レジストリからリクエストの最大リトライ回数を読む。
    private static int ReadRegistryRequestRetryCountMax()
    {
        // Same rule as the timeout, with a fallback of 10.
        object value = ReadRegistryValue(s_RegistryMainKey, s_RegistrySubKeyName, "ANRetry");
        if (value is int)
        {
            return (int)value;
        }
        return 10;
    }

    // レジストリからデバッグログ出力フラグを読む。
    private static int ReadRegistryDebugLogFlag()
    {
        // Main treats any value above zero as Debug level; zero, a negative value or a non-DWORD
        // value keeps Warning.
        object value = ReadRegistryValue(s_RegistryMainKey, s_RegistrySubKeyName, "ANDebug");
        if (value is int)
        {
            return (int)value;
        }
        return DebugLogFlagOff;
    }

    // レジストリの値を読む。キーが無い場合はnull。
    private static object ReadRegistryValue(RegistryKey mainKey, string subKeyName, string valueName)
    {
        // The subkey is opened read-only and disposed at once. A missing subkey returns null here,
        // and GetValue also returns null for a missing value.
        using (RegistryKey subKey = mainKey.OpenSubKey(subKeyName, false))
        {
            if (subKey == null)
            {
                return null;
            }
            return subKey.GetValue(valueName);
        }
    }

    // 2つのパスが同じ場所を指すか。（大文字・小文字は区別しない。）
    private static bool IsMatchPath(string targetPath, string inputPath)
    {
        // Both arguments must be non-null. GetFullPath resolves relative paths against the current
        // directory before the comparison.
        if (targetPath == null)
        {
            throw new ArgumentNullException("targetPath");
        }
        if (inputPath == null)
        {
            throw new ArgumentNullException("inputPath");
        }

        string fullTargetPath = Path.GetFullPath(targetPath);
        string fullInputPath = Path.GetFullPath(inputPath);

        // The comparison is ordinal and ignores case, so the same path written in different casing
        // still matches.
        return string.Compare(fullTargetPath, fullInputPath, StringComparison.OrdinalIgnoreCase) == 0;
    }
}
