/*
 * Turns the raw argument array into a settings object whose setters are private, in two passes.
 * ParseCommandLineArgsForDictionary pairs each dash-prefixed option with the next token when that
 * token does not start with a dash, and stores every other token as a key with an empty value.
 * CreateInstance then walks those keys, assigns properties and rejects any unknown key with
 * ArgumentException. Properties start from their initializer defaults and change only when their
 * option appears. Numeric options that fail to parse, or fall outside the accepted set, leave the
 * previous value in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp;

namespace PDFTimestampTypeA
{
    /// <summary>
    /// コマンドライン引数の保持クラス。
    /// </summary>
    internal sealed class CmdArgs
    {
        /// <summary>
        /// パスワードファイル名のデフォルト値。
        /// </summary>
        private const string PasswordFileNameDefault = "PDFTimeStampTypeA-PW.txt";

        /// <summary>
        /// 処理モード = 種類。
        /// </summary>
        public ProcessModes ProcessMode { get; private set; }

        #region AN Timestamp関連

        /// <summary>
        /// URL。
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// ライセンスファイルパス、またはユーザーID。
        /// </summary>
        public string Login { get; private set; }

        /// <summary>
        /// パスワード。
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// プロキシサーバのアドレス。
        /// </summary>
        public string ProxyAddress { get; private set; }

        /// <summary>
        /// プロキシサーバのユーザーID。
        /// </summary>
        public string ProxyUser { get; private set; }

        /// <summary>
        /// プロキシサーバのパスワード。
        /// </summary>
        public string ProxyPassword { get; private set; }

        #endregion

        #region ログ関連

        /// <summary>
        /// エラーメッセージの出力ファイル名。
        /// </summary>
        public string ErrorMessageFilePath { get; private set; }

        /// <summary>
        /// ログ出力するか？
        /// </summary>
        public bool OutputLog { get; private set; }

        /// <summary>
        /// ログファイルを出力するディレクトリのパス。
        /// </summary>
        public string LogDirectoryPath { get; private set; }

        #endregion

        #region 署名関連

        /// <summary>
        /// 入力PDF。
        /// </summary>
        public string InputPDFPath { get; private set; }

        /// <summary>
        /// 出力PDF。
        /// </summary>
        public string OutputPdfPath { get; private set; }

        // 再署名が可能な場合、出力ファイルを上書きする上書きするか。
        // trueで上書きする。falseの場合はエラーになる。
        public bool OverwriteOutput { get; private set; } = true;    // デフォルト値設定。

        // パスワードファイルのパス。
        // BES署名とLTV作成のみ対応。
        // デフォルトはexeのある場所にファイル名を固定したものにする。
        public string PasswordFilePath { get; private set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PasswordFileNameDefault);    // デフォルト値設定。

        // 文書用の署名となるか。
        // ISO32000-1の12.8.1で定められた、付箋用の署名と文書用の署名を分ける。
        // trueで文書用となる。
        public bool IsDocumentTimestamp { get; private set; }

        // 文書関連のパスワードがある状態で署名する場合は、ユーザパスワードがが必要。
        public string InFileSecUser { get; private set; } = String.Empty;

        // LTVの場合で文書関連のパスワードがある状態で署名する場合は、オーナーパスワードもしくはユーザパスワードが必要。
        // とりあえず、値が入力されていればOwnerPasswordフィールドに設定する。
        public string InFileSecOwner { get; private set; } = String.Empty;

        // 1:不透過 2:透過 ※浸透率。
        public int ImprintTransparency { get; private set; } = 1; // デフォルト値設定。

        // 計測地点表示画面の単位。
        // 1:用紙上の単位(mm) 2:PDF上の単位(point) 3:PDF標準座標系(72dpi)
        public uint ImprintUnit { get; private set; } = 1; // デフォルト値設定。

        // 印影を付与するかどうか。
        public bool ImprintVisible { get; private set; } = true; // デフォルト値設定。

        // 0=印刷透かし　1=付箋 2=印影 3=婚子
        public int ImprintType { get; private set; } = 2; // デフォルト値設定。

        // 半角数字で指定ページを設定。存在しないページの場合は最終ページに追加。 0,1,...
        public int ImprintPageNumber { get; private set; }

        // （指定する X,Y座標の基準点を指定します）
        // 1=ページ左下端 2=ページ左上端
        public int ImprintOriginType { get; private set; } = 1; // デフォルト値設定。

        // 印影の時に必要なX座標。
        public uint ImprintPointX { get; private set; }

        // 印影の時に必要なY座標。
        public uint ImprintPointY { get; private set; }

        // 印影の日付表示形式。
        // 0－2014年9月10日、1－2014/09/10、2－14/9/10、
        // 3－May.10,2014、4－MAY.10,2014、5－May 10,2014、6－10 May 2014、
        // 7－15.May.Heisei26、8－15.MAY.Heisei26、9－15-May-Heisei26、
        // 10－15.May.平成２６、11－15.MAY.平成２６、12－15-May-平成２６
        public int ImprintDateFormat { get; private set; } = 1; // デフォルト値設定。

        // 印影の時刻表示形式。0－None、1－hh:mm:ss UTC、2－hh:mm:ss、3－hh:mm:ss JST
        public int ImprintTimeFormat { get; private set; } = 1; // デフォルト値設定。

        // リンク可能か表示するか。（/LIの有無で決まる。）
        public bool ImprintDisplayLinkable { get; private set; }

        // タイムゾーンを協定世界時（UTC）にするか。
        public bool IsUtcTimeZone { get; private set; }

        #endregion

        #region タイムスタンプ抽出関連

        // 抽出タイムスタンプ情報データのパス。
        public string ExtractedDataPath { get; private set; }

        // 出力タイムスタンプトークンファイルのパス。
        public string TimestampTokenOutputPath { get; private set; }

        #endregion

        #region その他

        /// <summary>
        /// ハッシュ値の計算に使うアルゴリズム。
        /// </summary>
        public bool HashAlgorithmIsSHA512 { get; private set; }

        /// <summary>
        /// アマノ付属ライブラリのエラーコードを使うか。
        /// </summary>
        public bool UseVelbebexLibraryErrorCode { get; private set; }

        /// <summary>
        /// タイムスタンプ局への接続テストモードか。
        /// </summary>
        public bool IsConnectionTestMode { get; private set; }

        #endregion

        // コンストラクタ。
        private CmdArgs()
        {
            // CreateInstance uses this constructor, so LTVCreate is the mode whenever no -ltv, -an
            // or -extract appears.
            this.ProcessMode = ProcessModes.LTVCreate;  // デフォルト値設定。
        }

        // コンストラクタ。
        private CmdArgs(ProcessModes mode)
        {
            // Sets only the mode; every other property keeps its initializer default.
            this.ProcessMode = mode;
        }

        /// <summary>
        /// コマンドライン引数を解析し、インスタンスを生成する。
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="TimestampException"></exception>
        /// <exception cref="ImprintException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public static CmdArgs ParseCommandLineArgs(string[] args)
        {
            // コマンドライン引数を解析し、Key-Valueの辞書に格納する。
            var dic = ParseCommandLineArgsForDictionary(args);

            // コマンドライン引数を解析し、各プロパティに値を格納する。
            return CreateInstance(dic);
        }

        /// <summary>
        /// コマンドライン引数を解析し、辞書で返す。
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="TimestampException"></exception>
        /// <exception cref="ImprintException"></exception>
        private static Dictionary<string, string> ParseCommandLineArgsForDictionary(string[] args)
        {
            // 一時的に値を格納する辞書。
            Dictionary<string, string> dic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // Tokens are read left to right, and a value token is skipped by advancing i one extra
            // step.
            for (int i = 0; i < args.Length; i++)
            {
                // Tokens that do not start with a dash, such as "/LI" or a stray value, are stored
                // as keys with empty values. These key-only entries use Add, so the same flag
                // given twice, or a flag given first with a value and then without one, throws
                // ArgumentException from the dictionary.
                string key = args[i];
                // A dash-prefixed token that is not the last one may take the next token as its
                // value. A value can therefore never start with a dash: in "-page -2" the "-2"
                // becomes a key of its own, and CreateInstance rejects it.
                if (key.StartsWith("-") && (i + 1 < args.Length))
                {
                    // "-"始まり、かつ次の要素が"-"で始まらない場合は、Key-Valueとして取得する。
                    if (false == args[i + 1].StartsWith("-"))
                    {
                        // "～～～"の場合で、ダブルクォーテーションを取り除く。
                        var value = args[i + 1].Trim('"');

                        // The indexer means a repeated option with a value keeps the last value,
                        // so "-in a.pdf -in b.pdf" yields b.pdf. Because the dictionary ignores
                        // case, "-IN" updates the same entry.
                        dic[key] = value;
                        // Skips the value token so that the next iteration does not read it as a
                        // key.
                        i++;
                    }
                    else
                    {
                        // Keyのみ格納する。
                        dic.Add(key, String.Empty);
                    }
                }
                else
                {
                    // Keyのみ格納する。
                    dic.Add(key, String.Empty);
                }
            }

            // Each key keeps the spelling of its first occurrence, and each value has had double
            // quotes trimmed from both ends.
            return dic;
        }

        /// <summary>
        /// 引数に指定した辞書を解析し、インスタンスを生成する。
        /// </summary>
        /// <param name="keyValuePairs"></param>
        /// <returns></returns>
        private static CmdArgs CreateInstance(Dictionary<string, string> keyValuePairs)
        {
            // 生成したインスタンスの格納先。戻り値用。
            CmdArgs instance = new CmdArgs();

            // 辞書のKeyだけ拾う。
            foreach (string key in keyValuePairs.Keys)
            {
                // The switch compares case-sensitively against the stored key, so options must be
                // written exactly as the case labels. An option given without a value gets an
                // empty string, because TryGetValue always succeeds for a key taken from the same
                // dictionary.
                switch (key)
                {
                    // The URL goes to the client factory as given; no format check is made here.
                    case "-url":
                        // URL。
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                instance.Url = value;
                            }
                            break;
                        }
                    // Both spellings set Login; if both are given, whichever is processed last
                    // wins.
                    case "-login":
                    case "-lcsfile":
                        // ライセンスファイルパス、またはユーザーID。 

                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                instance.Login = value;
                            }
                            break;
                        }
                    // Program passes the password together with either the license file or the
                    // basic-auth user ID, depending on how it classifies Login.
                    case "-pass":
                    case "-lcspwd":
                        // パスワード。 
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                instance.Password = value;
                            }
                            break;
                        }
                    // An empty address, which includes the flag given without a value, leaves the
                    // proxy unconfigured in Program.
                    case "-proxy_addr":
                    case "-proxyaddr":
                        // プロキシサーバのアドレス。 
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                instance.ProxyAddress = value;
                            }
                            break;
                        }
                    // The proxy user and password take effect only together with a proxy address.
                    case "-proxy_user":
                    case "-proxyuser":
                        // プロキシサーバのユーザーID。 
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                instance.ProxyUser = value;
                            }
                            break;
                        }
                    case "-proxy_pass":
                    case "-proxypwd":
                        // プロキシサーバのパスワード。 
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                instance.ProxyPassword = value;
                            }
                            break;
                        }
                    // When this is empty or absent, Main writes no message file, even on failure.
                    case "-errfile":
                        // エラーメッセージの出力ファイル名。 
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                instance.ErrorMessageFilePath = value;
                            }
                            break;
                        }
                    // A flag only: any value token that follows it is consumed and ignored.
                    case "-log":
                        // 常時ログ出力する。
                        instance.OutputLog = true;
                        break;
                    // Main applies this to BaseLogger only when it is non-empty.
                    case "-logdir":
                        // ログファイルを出力するディレクトリのパス。 
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                instance.LogDirectoryPath = value;
                            }
                            break;
                        }
                    // Used as the source PDF by both LTV modes and by extraction.
                    case "-in":
                        // 入力PDF。 
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                instance.InputPDFPath = value;
                            }
                            break;
                        }
                    // In extraction mode this path receives the extracted token instead of a PDF.
                    case "-out":
                        // 出力PDF。 
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                instance.OutputPdfPath = value;
                            }
                            break;
                        }
                    // Program passes this to the LTV client as its overwrite argument, whose
                    // default is true.
                    case "-not_overwrite":
                        // BES署名とLTV作成のみ対応。
                        // 再署名が可能な場合、出力ファイルを上書きするか。 
                        instance.OverwriteOutput = false;
                        break;
                    // Replaces the default list path beside the executable; Program uses it only
                    // when the file exists.
                    case "-pwlist":
                        // BES署名とLTV作成のみ対応。
                        // パスワードファイルのパス。 
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                instance.PasswordFilePath = value;
                            }
                            break;
                        }
                    // With this flag Program builds no ImprintConfig, so the seal options below
                    // have no effect.
                    case "-docts":
                        // BESのタイムスタンプの場合で、ドキュメントタイムスタンプにするか？ 
                        instance.IsDocumentTimestamp = true;
                        break;
                    // Program assigns this value to the client's UserPassword.
                    case "-secuser":
                        // BESのタイムスタンプの場合で、ドキュメントタイムスタンプかつ文書関連のパスワードがある状態で
                        // 署名する場合は、ユーザパスワードが必要。
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                instance.InFileSecUser = value;
                            }
                            break;
                        }
                    // Program assigns this value to the client's OwnerPassword.
                    case "-secowner":
                        // BESのタイムスタンプの場合で、ドキュメントタイムスタンプかつ文書関連のパスワードがある状態で
                        // 署名する場合は、オーナーパスワードもしくはユーザパスワードが必要。
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                instance.InFileSecOwner = value;
                            }
                            break;
                        }
                    // Accepts 1, 2 or 3; any other number, or text that does not parse, keeps the
                    // default 1.
                    case "-penetrate":
                        //  ※浸透率 
                        //  1:不透過 2:透過 
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                if ((Int32.TryParse(value, out int result)))
                                {
                                    switch (result)
                                    {
                                        case 1:
                                        case 2:
                                        case 3:
                                            instance.ImprintTransparency = result;
                                            break;
                                    }
                                }
                            }
                            break;
                        }
                    // Only 1 to 3 are accepted. UInt32 parsing also rejects negative text, and any
                    // other value keeps the default 1.
                    case "-unit":
                        //  計測地点表示画面の単位 
                        //  1:用紙上の単位(mm) 2:PDF上の単位(point) 3:PDF標準座標系(72dpi) 
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                if ((UInt32.TryParse(value, out uint result)))
                                {
                                    switch (result)
                                    {
                                        case 1:
                                        case 2:
                                        case 3:
                                            instance.ImprintUnit = result;
                                            break;
                                    }
                                }
                            }
                            break;
                        }
                    // Program passes this visibility to the ImprintConfig constructor. It also
                    // chooses the "LTV作成" log label instead of "印影" when the value is false.
                    case "-not_visible":
                        // 印影として表示する設定か 
                        instance.ImprintVisible = false;
                        break;
                    // The option value is translated, not copied: 1 gives type 2 and 2 gives type
                    // 3. The values 0, 3 and any other number leave the default 2.
                    case "-type":
                        //  0=印刷透かし　1=付箋 2=印影 3=婚子 
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                if ((Int32.TryParse(value, out int result)))
                                {
                                    switch (result)
                                    {
                                        case 1:
                                            instance.ImprintType = 2;
                                            break;
                                        case 2:
                                            instance.ImprintType = 3;
                                            break;
                                    }
                                }
                            }
                            break;
                        }
                    // The page is given one-based and stored zero-based, so -page 1 stores 0 and
                    // -page 3 stores 2. -page 0 stores -1, and a negative page cannot be passed
                    // because it would start with a dash.
                    case "-page":
                        // 印影を付与するページ。 
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                if ((Int32.TryParse(value, out int result)))
                                {
                                    instance.ImprintPageNumber = result - 1;
                                }
                            }
                            break;
                        }
                    // Only 1 or 2 are accepted; other values keep the default origin 1.
                    case "-startpoint":
                        //  （指定する X,Y座標の基準点を指定します） 
                        //  1=ページ左下端 2=ページ左上端 
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                if ((Int32.TryParse(value, out int result)))
                                {
                                    switch (result)
                                    {
                                        case 1:
                                        case 2:
                                            instance.ImprintOriginType = result;
                                            break;
                                    }
                                }
                            }
                            break;
                        }
                    // Parsed as unsigned, so text that does not parse leaves 0. The value goes to
                    // ImprintConfig unchanged, read with the unit from -unit and the origin from
                    // -startpoint.
                    case "-x":
                        // 印影をページ上に埋め込む左下のX座標。
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                if ((UInt32.TryParse(value, out uint result)))
                                {
                                    instance.ImprintPointX = result;
                                }
                            }
                            break;
                        }
                    // Parsed like -x; a value that does not parse keeps 0.
                    case "-y":
                        // 印影をページ上に埋め込む左下のY座標。
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                if ((UInt32.TryParse(value, out uint result)))
                                {
                                    instance.ImprintPointY = result;
                                }
                            }
                            break;
                        }
                    // The option numbers 0 to 12 are remapped to different stored values: 0→1,
                    // 1→5, 2→9, 3→2, 4→6, 5→10, 6→13, 7→3, 8→7, 9→4, 10→8, 11→12, 12→15. Numbers
                    // outside 0 to 12 keep the current value.
                    case "-date":
                        //  印影の日付表示形式 
                        //  0－2014年9月10日、1－2014/09/10、2－14/9/10、 
                        //  3－May.10,2014、4－MAY.10,2014、5－May 10,2014、6－10 May 2014、 
                        //  7－15.May.Heisei26、8－15.MAY.Heisei26、9－15-May-Heisei26、 
                        //  10－15.May.平成２６、11－15.MAY.平成２６、12－15-May-平成２６ 
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                if ((Int32.TryParse(value, out int result)))
                                {
                                    // Starting from the current value lets an unmatched number
                                    // leave it unchanged; the default 1 is also what option 0 maps
                                    // to.
                                    int dateFormat = instance.ImprintDateFormat;

                                    switch (result)
                                    {
                                        case 0:
                                            dateFormat = 1;
                                            break;
                                        case 1:
                                            dateFormat = 5;
                                            break;
                                        case 2:
                                            dateFormat = 9;
                                            break;
                                        case 3:
                                            dateFormat = 2;
                                            break;
                                        case 4:
                                            dateFormat = 6;
                                            break;
                                        case 5:
                                            dateFormat = 10;
                                            break;
                                        case 6:
                                            dateFormat = 13;
                                            break;
                                        case 7:
                                            dateFormat = 3;
                                            break;
                                        case 8:
                                            dateFormat = 7;
                                            break;
                                        case 9:
                                            dateFormat = 4;
                                            break;
                                        case 10:
                                            dateFormat = 8;
                                            break;
                                        case 11:
                                            dateFormat = 12;
                                            break;
                                        case 12:
                                            dateFormat = 15;
                                            break;
                                    }
                                    instance.ImprintDateFormat = dateFormat;
                                }
                            }
                            break;
                        }
                    // Also remapped: 0→1, 1→3, 2→2, 3→4. Any other number keeps the current value.
                    case "-time":
                        //  印影の時刻表示形式 
                        //  0－None、1－hh:mm:ss UTC、2－hh:mm:ss、3－hh:mm:ss JST 
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                if ((Int32.TryParse(value, out int result)))
                                {
                                    // The default 1 is the same value that option 0 produces.
                                    int timeFormat = instance.ImprintTimeFormat;

                                    switch (result)
                                    {
                                        case 0:
                                            timeFormat = 1;
                                            break;
                                        case 1:
                                            timeFormat = 3;
                                            break;
                                        case 2:
                                            timeFormat = 2;
                                            break;
                                        case 3:
                                            timeFormat = 4;
                                            break;
                                    }
                                    instance.ImprintTimeFormat = timeFormat;
                                }
                            }
                            break;
                        }
                    // This key has no dash, so it always arrives as a key-only entry and never
                    // takes the following token as a value. It must be written exactly as "/LI".
                    case "/LI":
                        // リンク
                        instance.ImprintDisplayLinkable = true;
                        break;
                    // Program then sets the client's TimeZoneId.
                    case "-utc":
                        // タイムゾーンをUTCにする。
                        instance.IsUtcTimeZone = true;
                        break;
                    // The three mode flags overwrite one another; when several are given, the one
                    // processed last decides the mode.
                    case "-ltv":
                        // LTVのみのモードにする。 
                        instance.ProcessMode = ProcessModes.LTVExtend;
                        break;
                    // BES mode reads -f and -tst instead of -in and -out.
                    case "-an":
                        // BESのみのモードにする。 
                        instance.ProcessMode = ProcessModes.BES;
                        break;
                    // The input data path for BES mode, passed to the client's Sign call.
                    case "-f":
                        // 抽出タイムスタンプ情報データのパス。 
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                instance.ExtractedDataPath = value;
                            }
                            break;
                        }
                    // The path where BES mode writes the token it obtains.
                    case "-tst":
                        // 出力タイムスタンプトークンファイルのパス。 
                        {
                            if (keyValuePairs.TryGetValue(key, out string value))
                            {
                                instance.TimestampTokenOutputPath = value;
                            }
                            break;
                        }
                    // Program applies this setting only in BES mode.
                    case "-sha512":
                        // ハッシュ値の計算に使うアルゴリズムを「SHA512」にする。 
                        instance.HashAlgorithmIsSHA512 = true;
                        break;
                    // Makes Main negate the raw library codes for the BES exit code, and is also
                    // passed to the BES client.
                    case "-asdtserr":
                        // アマノ付属ライブラリのエラーコードを使うか。 
                        instance.UseVelbebexLibraryErrorCode = true;
                        break;
                    // Extraction uses -in and -out and needs no credentials.
                    case "-extract":
                        // 抽出モードにする。 
                        instance.ProcessMode = ProcessModes.ExtractTimestampToken;
                        break;
                    // Program passes this only to the BES client.
                    case "-test":
                        // タイムスタンプ局への接続テストモードにする。 
                        instance.IsConnectionTestMode = true;
                        break;
                    // Accepted here so that the caller can pass it without triggering the
                    // unknown-option error below.
                    case "-direct":
                        // このコマンドラインオプションは、呼出し元がこのプロセスのみ利用。
                        // このプロセスが使う分には無視しても問題ないので、何もせずに無視する。

                        break;
                    // Any unlisted key, including a mis-cased option or a stray value token, stops
                    // parsing; Main turns this into exit code -1.
                    default:
                        // 該当しないコマンドライン引数。

                        throw new ArgumentException(@"予期しないコマンドライン引数が渡されました。", key);
                }
            }

            // Reached only when every key was recognised.
            return instance;
        }
    }
}
