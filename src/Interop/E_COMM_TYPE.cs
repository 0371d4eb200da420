namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// 通信の種別を定義
    /// </summary>
    public enum E_COMM_TYPE
    {
        /// <summary>ASP_Wネットワーク</summary>		 
        COMM_TYPE_SAMLIB = 0,

        /// <summary>ANLIBネットワーク</summary>
        COMM_TYPE_ANLIB = 1,

        /// <summary>独自ネットワーク</summary>
        COMM_TYPE_BASIC = 2, /* 未動作確認 */

        /// <summary>ローカル(テスト目的としてのみ使用)	</summary>
        COMM_TYPE_LOCAL = 3
    }
}
