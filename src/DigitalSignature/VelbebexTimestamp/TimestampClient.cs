/*
 * Holds the settings shared by timestamp clients: server URL, authentication mode and credentials,
 * timeout, retry count and proxy. The protected constructor accepts only an absolute URI. The
 * protected setters reject empty credentials and a license path that doesn't exist, so derived
 * factories fail at creation rather than during a request. SetBasicAuthUser is the shared step
 * that hands Basic credentials to the native library.
 */
using PDFTimestampTypeA.Interop;
using System;
using System.IO;

namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// タイムスタンプ機能を扱う抽象クラス
    /// </summary>
    public abstract class TimestampClient
    {
        #region フィールド

        /// <summary>
        /// リトライ時の待機ミリ秒数
        /// 10000
        /// </summary>
        protected const int RetryWaitMillisec = 10_000; // リトライ時の待機ミリ秒数

        /// <summary>
        /// タイムスタンプサーバーと通信するためのリクエストタイムアウト値
        /// 既定値は10秒
        /// </summary>
        public int RequestTimeout
        {
            // Sent in seconds to the native library as both the request timeout and the CRL
            // timeout. It has no effect on the RetryWaitMillisec pauses between attempts.
            get;
            set;
        } = 10; // 通信タイムアウト値

        /// <summary>
        /// 最大リトライ回数
        /// 既定値は5回
        /// </summary>
        public int RequestRetryCountMax { get; set; } = 5; // リトライ回数最大値

        /// <summary>
        /// プロキシ設定を格納
        /// </summary>
        public ProxyConfig Proxy { get; private set; } = ProxyConfig.CreateNoProxy();

        // Basic認証
        private string _basicUser;
        /// <summary>
        /// These fields are set only through the validating setters below, so a set value is never
        /// null or empty. The pair for the mode not chosen stays null.
        /// </summary>
        private string _basicUserPassword;
        private string _licenseFilePath;
        private string _licenseFilePassword;
        #endregion

        #region プロパティ

        /// <summary>
        /// サーバのURLを格納
        /// </summary>
        public string TimestampServerURL { get; protected set; }

        /// <summary>
        /// サーバへの認証情報を格納
        /// </summary>
        public Authentication Authentication { get; protected set; }

        /// <summary>
        /// Basic認証に使用するユーザ名を格納
        /// </summary>
        public string BasicUser
        {
            get => _basicUser;
            protected set
            {
                // Null and empty are both rejected with ArgumentNullException; whitespace-only
                // values are accepted.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException(nameof(value), "Basic認証のユーザ名が指定されていません。");
                }
                _basicUser = value;
            }
        }

        /// <summary>
        /// Basic認証に使用するパスワードを格納
        /// </summary>
        public string BasicUserPassword
        {
            get => _basicUserPassword;
            protected set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException(nameof(value), "Basic認証のパスワードが指定されていません。");
                }
                _basicUserPassword = value;
            }
        }

        /// <summary>
        /// ライセンスファイルのパスを格納
        /// </summary>
        public string LicenseFilePath
        {
            get => _licenseFilePath;
            protected set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException(nameof(value), "ライセンスファイルのパスが指定されていません。");
                }

                // Existence is checked only when the path is set. The file is read later, when
                // Sign loads the license, and a file removed in between shows up as a native error
                // there.
                if (!File.Exists(value))
                {
                    throw new ArgumentException("ライセンスファイルが存在しません。指定のパスにライセンスファイルが存在するかご確認ください。(" + value + ")");
                }
                _licenseFilePath = value;
            }
        }

        /// <summary>
        /// ライセンスファイルのパスワードを格納
        /// </summary>
        public string LicenseFilePassword
        {
            get => _licenseFilePassword;
            protected set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException(nameof(value), "ライセンスファイルのパスワードが指定されていません。");
                }
                _licenseFilePassword = value;
            }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// タイムスタンプ処理に必要な情報を保持するクラスのインスタンスを生成します。
        /// </summary>
        /// <param name="timestampServerUrl">タイムスタンプサーバのURL</param>
        protected TimestampClient(string timestampServerUrl)
        {
            if (string.IsNullOrEmpty(timestampServerUrl))
            {
                throw new ArgumentNullException(nameof(timestampServerUrl), "タイムスタンプサーバURLが指定されていません。");
            }

            // Any absolute URI passes whatever its scheme. The original string is stored rather
            // than the parsed Uri, and Sign copies it into a native field of 256 characters.
            if (!Uri.TryCreate(timestampServerUrl, UriKind.Absolute, out _))
            {
                throw new ArgumentException($"タイムスタンプサーバURLをURI形式に変換できません(" + timestampServerUrl + ")。", nameof(timestampServerUrl));
            }
            TimestampServerURL = timestampServerUrl;
        }
        #endregion

        #region メソッド

        /// <summary>
        /// プロキシ設定を行います。
        /// </summary>
        /// <param name="address">プロキシサーバーのアドレス</param>
        public void SetProxyConfig(string address)
        {
            // Checks the address itself, then passes an empty user and password, which
            // CreateWithProxy treats as no credentials.
            if (string.IsNullOrEmpty(address))
            {
                throw new ArgumentNullException(nameof(address));
            }
            SetProxyConfig(address, string.Empty, string.Empty);
        }

        /// <summary>
        /// プロキシ設定を行います。
        /// </summary>
        /// <param name="address">プロキシサーバーのアドレス</param>
        /// <param name="user">ユーザ名</param>
        /// <param name="password">パスワード</param>
        public void SetProxyConfig(string address, string user, string password)
        {
            // Replaces the whole proxy setting. Proxy has a private setter, so this is the only
            // way to change it after the no-proxy default.
            Proxy = ProxyConfig.CreateWithProxy(address, user, password);
        }

        /// <summary>
        /// BASIC認証に必要なユーザー情報を指定します。
        /// </summary>
        /// <param name="username">タイムスタンプサーバ認証に使用するユーザID</param>
        /// <param name="password">タイムスタンプサーバ認証に使用するパスワード</param>
        protected static int SetBasicAuthUser(string username, string password)
        {
            // The native status is returned unchanged; it is 1 on success, and Sign turns any
            // other value into AuthUserBasicSetException.
            var basicInfo = new ASDTSTUser
            {
                user = username,
                password = password,
                use_dialog = 0 // FALSE
            };
            return AsdtstDllNative.ASDTSTSetUser(ref basicInfo);
        }

        #endregion
    }
}
