namespace PDFTimestampTypeA.DigitalSignature
{
    /// <summary>
    /// ハッシュ化アルゴリズムを指定します。
    /// </summary>
    public enum HashType
    {
        /// <summary>
        /// SHA256
        /// </summary>
        SHA256 = 0,
        /// <summary>
        /// SHA512
        /// </summary>
        SHA512 = 1
    }
}
