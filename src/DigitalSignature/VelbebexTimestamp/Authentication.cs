namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// タイムスタンプサーバへの接続時の認証方式
    /// </summary>
    public enum Authentication
    {
        /// <summary>
        /// ライセンスファイルを使用
        /// </summary>
        LicenseFile = 0,

        /// <summary>
        /// Basic認証を使用
        /// </summary>
        Basic = 1
    }
}
