namespace PDFTimestampTypeA
{
    /// <summary>
    /// 印影形状を指定するためのタイプ
    /// </summary>
    internal enum CMD_IMPRINT_TYPE
    {
        /// <summary>
        /// 丸型
        /// </summary>
        CIRCULAR = 1,
        /// <summary>
        /// 角型
        /// </summary>
        RECTANGULAR = 2
    }

}
