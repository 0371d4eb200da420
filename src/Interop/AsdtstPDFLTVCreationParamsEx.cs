using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// LTV延長に必要となる引数をまとめたもの
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTPDFLTVCreationParamsEx
    {
        /// <summary>
        /// タイムスタンプサーバ接続の認証モード
        /// </summary>
        public E_COMM_TYPE commtype;

        /// <summary>
        /// ライセンスファイルにより発行された認証情報
        /// </summary>
        public System.IntPtr license;

        /// <summary>
        /// プロキシサーバなどの通信先や通信タイムアウトの時間（秒）
        /// </summary>
        public ASDTSTPDFCommParams comm;

        /// <summary>
        /// タイムスタンプ付与のポリシー
        /// </summary>
        public E_TIMESTAMP_CREATION_POLICY policy;

        /// <summary>
        /// 入力PDF
        /// </summary>
        public ASDTSTPDFInputFileParamsEx2 input_file;

        /// <summary>
        /// 出力PDFの情報と出力先
        /// </summary>
        public ASDTSTPDFOutputFileParams output_file;

        /// <summary>
        /// CRLの検証等を行う際の通信タイムアウトとプロキシの設定
        /// </summary>
        public ASDTSTPDFCRLCommParams crl_comm;
    }
}
