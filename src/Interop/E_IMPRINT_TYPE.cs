namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// 印影形状を指定するためのタイプ
    /// </summary>
    public enum E_IMPRINT_TYPE
    {
        /// <summary>
        /// 非表示
        /// </summary>
        E_IMPRINT_NONE,
        /// <summary>
        /// 丸型
        /// </summary>
        E_IMPRINT_CIRCULAR,
        /// <summary>
        /// 角型
        /// </summary>
        E_IMPRINT_RECTANGULAR
    }
}
