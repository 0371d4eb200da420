/*
 * Copies the last timestamp token found in a PDF into a file. Extract checks the paths, opens the
 * document with an empty password handle, asks the native library for its timestamp list and walks
 * the linked nodes to the end. The last node's token bytes are written to the output, replacing
 * any existing file. When the list is empty or the last token has no data, nothing is written and
 * success is still returned.
 */
using PDFTimestampTypeA.Interop;
using PDFTimestampTypeA.Logging;
using PDFTimestampTypeA.Util;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// タイムスタンプトークンを扱うクラス
    /// </summary>
    public class TimestampTokenClient
    {
        #region フィールド

        private static readonly BaseLogger _logger = BaseLogger.GetInstance();
        #endregion

        #region コンストラクタ

        /// <summary>
        /// 指定したAmanoTimestampを付与したPDFからタイムスタンプトークンを抜き出すクラスのインスタンスを生成します。
        /// </summary>
        public TimestampTokenClient()
        {
        }
        #endregion

        #region メソッド

        /// <summary>
        /// タイムスタンプトークンを抽出し、指定したファイルに保存。
        /// </summary>
        /// <param name="inputPDFPath">入力PDFのパス</param>
        /// <param name="outputTimestampTokenPath">トークン保存先ファイルパス</param>
        /// <returns>処理結果</returns>
        public int Extract(string inputPDFPath, string outputTimestampTokenPath)
        {
            // VelbebexPDF タイムスタンプトークン抽出のラッパーメソッド
            FilePathHelper.EnsureFileExists(inputPDFPath);
            _logger.Information($"ensure input file. ({inputPDFPath})");
            // Checked after the input has been verified, so a missing input fails first even when
            // this path is also null.
            if (outputTimestampTokenPath == null)
            {
                throw new ArgumentNullException(nameof(outputTimestampTokenPath));
            }

            if (!FilePathHelper.IsValidPath(outputTimestampTokenPath))
            {
                throw new ArgumentException("出力ファイルパスの形式が不正です。", nameof(outputTimestampTokenPath));
            }
            _logger.Information($"output file is valid. ({outputTimestampTokenPath})");

            using (var d = new Disposer())
            {
                #region 入力
                // Failures report the raw number in the message, not the enum name.
                int inputret = VelbebexPdfHandle.GetInputHandle(inputPDFPath, out VelbebexPdfHandle inputPDF);

                if (inputret != (int)AsdtstErrorCodes.ASDTST_NOERROR)
                {
                    throw new InputFileOpenException($"{nameof(VelbebexPdfHandle.GetInputHandle)}: return {inputret}");
                }
                d.Add(inputPDF);
                _logger.Information("open input file.");

                #endregion

                #region パスワード処理
                PdfPasswordHandle password = null;
                try
                {
                    // Both passwords are empty, and there is no list of other passwords to try.
                    password = PdfPasswordHandle.Create(string.Empty, string.Empty);
                }
                catch (Exception ex)
                {
                    throw new PasswordHandleCreateException(string.Empty, ex);
                }
                d.Add(password);
                _logger.Information("set password.");

                #endregion

                #region タイムスタンプリスト処理
                // タイムスタンプントークン抽出
                TSList tsList = null;
                // The list is built from the input and password handles and then added to the
                // Disposer. The node memory read below is therefore used only inside this using
                // block, before the list is released.
                int tsReturnNum = TSList.Create(inputPDF, password, out tsList);

                if (tsReturnNum != (int)AsdtstErrorCodes.ASDTST_NOERROR)
                {
                    throw new TimestampListCreateException($"{nameof(TSList.Create)}: return {tsReturnNum}");
                }
                d.Add(tsList);
                _logger.Information("get timestamp list.");
                #endregion
                var headNode = tsList.HeadNode; // 先頭ノード
                // buf_len is unsigned, so <= 0 means zero. A head with no successor and no token
                // data means the PDF has no stamp, and 1 is returned without creating the output
                // file.
                if (headNode.next == IntPtr.Zero && headNode.token.buf_len <= 0)
                {
                    _logger.Information("head token nothing.");
                    return (int)AsdtstErrorCodes.ASDTST_NOERROR;
                }

                ASDTSTPDFTimeStampListEx lastNode = headNode;
                // Each step copies the next native node into a managed struct. A three-node list
                // takes two copies and stops at the node whose next is zero.
                while (lastNode.next != IntPtr.Zero)
                {
                    lastNode = (ASDTSTPDFTimeStampListEx)Marshal.PtrToStructure(lastNode.next, typeof(ASDTSTPDFTimeStampListEx));
                }
                _logger.Information("move last node.");

                // 末尾ノードのトークンを出力する
                if (lastNode.token.buf != IntPtr.Zero && lastNode.token.buf_len > 0)
                {
                    // Copied out while the list is still alive; File.WriteAllBytes then creates
                    // the file or replaces an existing one at the path.
                    var buffer = new byte[lastNode.token.buf_len];
                    Marshal.Copy(lastNode.token.buf, buffer, 0, (int)lastNode.token.buf_len);
                    File.WriteAllBytes(outputTimestampTokenPath, buffer);
                    _logger.Information("output token.");
                }
                return (int)AsdtstErrorCodes.ASDTST_NOERROR;
            }

        }

        #endregion
    }
}
