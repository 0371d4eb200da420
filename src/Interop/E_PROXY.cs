namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// プロキシサーバの種別を定義
    /// </summary>
    public enum E_PROXY
    {
        /// <summary>プロキシサーバを経由しない</summary>
        PROXY_NO = 0,

        /// <summary>インターネットオプションに依存する</summary>
        PROXY_INTERNET_OPTION = 1,

        /// <summary>カスタム</summary>
        PROXY_CUSTOM = 2,
    }
}
