/*
 * Argument block for a new PDF stamp, passed by ref to ASDTSTPDFCreateTimeStampEx4. The nested
 * structs are laid out inline in this order, so the field order must match the native one. The LTV
 * extension block shares the first six fields but has no time zone or imprint.
 */
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Interop
{
    /// <summary>
    /// PDFのタイムスタンプ付与の時の引数をまとめたもの
    /// SHA-2対応版
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ASDTSTPDFCreationParamsEx4
    {
        public E_COMM_TYPE commtype; /**< 認証形式の種別 */
        public System.IntPtr license; /**< ライセンスファイルの情報 */
        public ASDTSTPDFCommParams comm; /**< 通信設定 */
        public E_TIMESTAMP_CREATION_POLICY policy; /**< タイムスタンプ作成ポリシー */
        public ASDTSTPDFInputFileParamsEx2 input_file; /**< 入力ファイル設定 */
        public ASDTSTPDFOutputFileParams output_file; /**< 出力ファイル設定 */
        public ASDTSTAPPTimeZone timezone; /**< タイムゾーン */
        public ASDTSTPDFImprint imprint; /**< 印影 */
        public ASDTSTPDFCRLCommParams crl_comm; /**< CRL処理時の通信設定 */
    }
}
