/*
 * Holds a proxy choice that can't change after creation and converts it into the two native proxy
 * structs. Instances come only from CreateNoProxy or from CreateWithProxy. CreateWithProxy
 * requires an address and requires the user and password to be given together or not at all.
 * CreateNativeProxy fills the PDF struct and CreateBesNativeProxy the BES struct. Both send empty
 * strings when no proxy is used and set the dialog flag to 0.
 */
using PDFTimestampTypeA.Interop;

namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// プロキシサーバを介したインターネット接続の設定を保持するクラス。
    /// </summary>
    public class ProxyConfig
    {
        /// <summary>
        /// プロキシサーバを設定指定の有無を取得します。
        /// </summary>
        public bool UseProxy { get; private set; }

        /// <summary>
        /// プロキシサーバのアドレスを取得します。
        /// </summary>
        public string Address { get; private set; }

        /// <summary>
        /// プロキシサーバで使用するユーザ名を取得します。
        /// </summary>
        public string Username { get; private set; }

        /// <summary>
        /// プロキシサーバで使用するパスワードを取得します。
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// Private, so the pairing checks in CreateWithProxy can't be skipped. The no-proxy case
        /// leaves the address and credentials null.
        /// </summary>
        private ProxyConfig(bool useProxy, string address = null, string username = null, string password = null)
        {
            UseProxy = useProxy;
            Address = address;
            Username = username;
            Password = password;
        }

        /// <summary>
        /// プロキシサーバを経由せず、インターネット接続を行う設定のインスタンスを作成します。
        /// </summary>
        /// <returns>ProxyConfigインスタンス</returns>
        public static ProxyConfig CreateNoProxy()
        {
            return new ProxyConfig(false);
        }

        /// <summary>
        /// プロキシサーバを設定したクラスのインスタンスを生成します。
        /// </summary>
        /// <param name="address">プロキシサーバのアドレス</param>
        /// <param name="username">プロキシサーバで使用するユーザ名</param>
        /// <param name="password">プロキシサーバで使用するパスワード</param>
        public static ProxyConfig CreateWithProxy(string address, string username = null, string password = null)
        {
            if (string.IsNullOrEmpty(address))
            {
                throw new System.ArgumentNullException(nameof(address), "プロキシサーバのアドレスが指定されていません。");
            }

            // IsNullOrEmpty treats null and empty alike, so SetProxyConfig's empty strings and
            // this method's null defaults both mean no credentials. An address passes with both
            // credentials given or both absent.
            if (!string.IsNullOrEmpty(username) && string.IsNullOrEmpty(password))
            {
                throw new System.ArgumentException("プロキシサーバ認証のパスワードが指定されていません。", nameof(password));
            }

            if (!string.IsNullOrEmpty(password) && string.IsNullOrEmpty(username))
            {
                throw new System.ArgumentException("プロキシサーバ認証のユーザが指定されていません。", nameof(username));
            }
            return new ProxyConfig(true, address, username, password);
        }

        /// <summary>
        /// ネイティブ関数と対応した設定のコピーを作成します。
        /// PDF向け
        /// </summary>
        /// <param name="config">プロキシ設定</param>
        /// <returns>ネイティブ関数に対応した値</returns>
        internal static ASDTSTUProxy CreateNativeProxy(ProxyConfig config)
        {
            if (config == null)
            {
                throw new System.ArgumentNullException(nameof(config));
            }
            // Only UseProxy decides the values. With a proxy, the address and credentials are
            // copied as they are, which may be null when none were given. Without one, every
            // string is empty. The domain is always empty and the dialog parent is zero.
            return new ASDTSTUProxy
            {
                type = config.UseProxy ? (int)E_PROXY.PROXY_CUSTOM : (int)E_PROXY.PROXY_NO,
                address = config.UseProxy ? config.Address : "",
                proxy_user = new ASDTSTUProxyUser
                {
                    use_proxy_dialog = 0, /*FALSE*/
                    domain = "",
                    user = config.UseProxy ? config.Username : "",
                    password = config.UseProxy ? config.Password : "",
                },
                proxy_dialog_parent = System.IntPtr.Zero
            };
        }

        /// <summary>
        /// ネイティブ関数と対応した設定のコピーを作成します。
        /// BES向け
        /// </summary>
        /// <param name="config">プロキシ設定</param>
        /// <returns>ネイティブ関数に対応した値</returns>
        internal static ASDTSTProxy CreateBesNativeProxy(ProxyConfig config)
        {
            if (config == null)
            {
                throw new System.ArgumentNullException(nameof(config));
            }
            // Same mapping for the BES struct, which has no dialog parent field and whose password
            // buffer holds 257 characters instead of 256.
            return new ASDTSTProxy
            {
                type = config.UseProxy ? (int)E_PROXY.PROXY_CUSTOM : (int)E_PROXY.PROXY_NO,
                address = config.UseProxy ? config.Address : "",
                proxy_user = new ASDTSTProxyUser
                {
                    use_proxy_dialog = 0, /*FALSE*/
                    domain = "",
                    user = config.UseProxy ? config.Username : "",
                    password = config.UseProxy ? config.Password : "",
                }
            };
        }
    }
}
