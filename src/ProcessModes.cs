/*
 * Internal operation codes: None is 0, and the four modes follow as 1 through 4.
 */
namespace PDFTimestampTypeA
{
    /// <summary>
    /// プロセスモード
    /// </summary>
    internal enum ProcessModes
    {
        None = 0,
        LTVCreate, // LTV新規作成
        LTVExtend, // LTV延長
        BES, // BES・T付与
        ExtractTimestampToken //タイムスタンプトークン抽出
    }
}
