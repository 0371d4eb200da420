namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// 処理モード
    /// </summary>
    public enum ProcessMode
    {
        ///<summary>
        ///新規作成
        ///</summary>
        Create,
        ///<summary>
        ///タイムスタンプ延長
        ///</summary>
        Extend
    }
}
