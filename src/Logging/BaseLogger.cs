/*
 * Writes leveled log lines for the whole process through one shared instance. Error, Warning and
 * Information all go through WriteLog. WriteLog drops entries above Threshold, builds the file
 * path under LogDirectory on the first write, formats the line with BuildLine and passes it to
 * MutexLog for a write guarded across processes. Error entries also keep their full text in
 * LastError, and an entry with an exception sets LastErrorForPscanServ to a one-line summary.
 * LogDirectory and Threshold are static and should be set before the first write, because the path
 * is built once and the hour in the file name is that of the first write.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

namespace PDFTimestampTypeA.Logging
{
    /// <summary>
    /// シングルトンでのログ記録クラス
    /// </summary>
    class BaseLogger
    {
        /// <summary>
        /// シングルトン用インスタンス
        /// </summary>
        private static BaseLogger _instance;

        /// <summary>
        /// プロセスID
        /// </summary>
        private static readonly int _pid = Process.GetCurrentProcess().Id;

        /// <summary>
        /// ログ保存トップディレクトリ
        /// </summary>
        /// <remarks>nullの場合デフォルトを設定する</remarks>
        public static string LogDirectory { get; set; } = null;

        /// <summary>
        /// ログ保存のしきい値
        /// </summary>
        public static LogLevel Threshold { get; set; } = LogLevel.Warning;

        /// <summary>
        /// 最後のエラー記録
        /// </summary>
        public string LastError { get; private set; } = "";

        /// <summary>
        /// エラーが発生したかの判定プロパティ
        /// </summary>
        public bool HasLastError => !string.IsNullOrEmpty(LastError);

        /// <summary>
        /// PscanServの依頼元への応答用
        /// </summary>
        public string LastErrorForPscanServ { get; private set;} = "";

        /// <summary>
        /// PscanServの依頼元への応答用、出力ログの最大個数（リターンコードも含める）
        /// </summary>
        public const int MaxPscanServLogTextCount = 50;

        /// <summary>
        /// ログヘッダー
        /// </summary>
        private const string _logTitle = "PDFTimestampTypeA";
        
        /// <summary>
        /// ログファイルパス
        /// </summary>
        private string _logFilePath;

        /// <summary>
        /// シングルトン生成のため
        /// </summary>
        private BaseLogger() { }

        /// <summary>
        /// シングルトンのインスタンスを返却します。
        /// </summary>
        /// <returns></returns>
        public static BaseLogger GetInstance()
        {
            if (_instance == null)
                _instance = new BaseLogger();
            return _instance;
        }

        /// <summary>
        /// 一般にExceptionの発生時に、原因となった例外情報（例外原因チェーン）を記録します。
        /// </summary>
        public void Error(string message, Exception ex)
        {
            // Only this entry point passes an exception, so only errors can fill
            // LastErrorForPscanServ or add cause chains and stack traces.
            WriteLog(LogLevel.Error, message, ex);
        }

        /// <summary>
        /// 警告情報の記録　※Exceptionは記録しない
        /// </summary>
        public void Warning(string message)
        {
            WriteLog(LogLevel.Warning, message);
        }

        /// <summary>
        /// 情報の記録　※Exceptionは記録しない
        /// </summary>
        public void Information(string message)
        {
            WriteLog(LogLevel.Info, message);
        }

        /// <summary>
        /// ログレベル文字列へ変換
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        private static string ToString(LogLevel level)
        {
            // Any other value maps to "Debug".
            switch (level)
            {
                case LogLevel.Error: return "Error";
                case LogLevel.Warning: return "Warning";
                case LogLevel.Info: return "Info";
                default: return "Debug";
            }
        }

        /// <summary>
        /// ディレクトリが存在しない場合作成し、ファイルパスを作成
        /// </summary>
        private void EnsureFileName()
        {
            //ログ出力ディレクトリ
            if (string.IsNullOrEmpty(LogDirectory))
            {
                // デフォルトは、実行ファイルのフォルダにログフォルダを作成
                string executingFilePath = Assembly.GetExecutingAssembly().Location;
                // Assembly.Location is the full path of the executing assembly file, so the
                // default is a "log" folder beside it. The static property is overwritten, so
                // TryDeleteOldLogFiles sees the same folder afterwards.
                LogDirectory = Path.Combine(Path.GetDirectoryName(executingFilePath), "log");
            }
            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(LogDirectory))
            {
                // ディレクトリがない時は作成
                Directory.CreateDirectory(LogDirectory);
            }
            // ログファイル名はシンプルに時間ごとに設置、
            string logFileName = $"{_logTitle}_{DateTime.Now.ToString("yyyyMMdd_HH")}.log";
            // For example, a first write at 14:05 gives a name ending in "_14.log". Every later
            // write in this process reuses that file, because the path is built only when it is
            // still empty.
            _logFilePath = Path.Combine(LogDirectory, logFileName);//ログファイルパス＠本クラス用
        }
        /// <summary>
        /// 記録対象のログを記録ファイルに追記する。
        /// </summary>
        /// <param name="level"></param>
        /// <param name="message"></param>
        /// <param name="ex"></param>
        private void WriteLog(LogLevel level, string message, Exception ex = null)
        {
            // Entries whose LogLevel value exceeds Threshold return here before any path or file
            // work, so filtered calls do no I/O.
            if (level > Threshold) return;//ロギングの必要がない

            if (string.IsNullOrEmpty(_logFilePath))
            {
                //ロギングファイルパスが生成されていない場合
                EnsureFileName();
            }

            string finalLine = BuildLine(level, message, ex);
            if(level == LogLevel.Error)
            {//Errorだけは最後のエラーを保存
                // LastError holds the whole formatted line, including newlines and stack traces.
                // Each later error replaces it, and nothing in this class clears it.
                LastError = finalLine;
            }

            //ログファイルの出力
            var mutex = new MutexLog(true);//プロセス横断型のダブり書込防止
            mutex.Write(_logFilePath, finalLine);
        }

        /// <summary>
        /// ログ保持期間が過ぎたログファイルを削除
        /// </summary>
        public void TryDeleteOldLogFiles(int days)
        {
            try
            {
                // Returns quietly when no write has happened yet, because the default folder is
                // filled in only by EnsureFileName.
                if (string.IsNullOrEmpty(LogDirectory)) return;
                if (!Directory.Exists(LogDirectory)) return;

                // The pattern matches only files with this logger's title prefix.
                string[] files = Directory.GetFiles(LogDirectory, "PDFTimestampTypeA_*.log");

                foreach (var file in files)
                {
                    try
                    {
                        // 最終更新日で判定
                        if ((DateTime.Now - File.GetLastWriteTime(file)).TotalDays > days)
                        {
                            // Age is measured from the last write time; with days = 7, a file last
                            // written 7.5 days ago is deleted and one written 6.9 days ago is
                            // kept. Failures go to stderr rather than to the log, and one failure
                            // does not stop the loop.
                            File.Delete(file);
                        }
                    }
                    catch (Exception ex)
                    {
                        // 個別削除失敗（ロック等）
                        System.Console.Error.WriteLine("ログ削除失敗: " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // ディレクトリ取得など全体失敗
                System.Console.Error.WriteLine("ログ削除処理エラー: " + ex.Message);
            }
        }

        /// <summary>
        /// 記録対象のログを１行の文字列にして返却
        /// </summary>
        /// <remarks>
        /// Exception のスタックトレース、InnerException の処理は標準フォーマット（他のライブラリでたまに使用されているものを同類の書式）
        /// </remarks>
        private string BuildLine(LogLevel level, string message, Exception ex)
        {
            // The line has the form "time, [PID:00042], [Error], message", with the PID padded to
            // five digits. 512 is only the starting capacity, and the builder grows for long stack
            // traces.
            var sb = new StringBuilder(512);

            // ① 時刻（人間が見やすい形式に統一）
            sb.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));

            // ② ヘッダ
            sb.Append(string.Format(", [PID:{0:D5}], [{1}], ", _pid, ToString(level)));

            // ③ メッセージ
            sb.Append(message ?? string.Empty);

            // ④ 例外情報
            if (ex != null)
            {
                AppendException(sb, ex);
            }

            sb.Append(Environment.NewLine);

            return sb.ToString();
        }

        /// <summary>
        /// 例外情報を本体と原因チェインについて追記対象の引数文字列に追記する
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="ex"></param>
        private void AppendException(StringBuilder sb, Exception ex)
        {
            // ---- 概要・原因（2行）-------------------------

            // 概要：最上位例外
            sb.Append(" | 概要: ");
            // The summary starts with the outermost exception's full type name and message.
            AppendExceptionHeader(sb, ex);

            // 原因：最深 InnerException
            Exception root = ex;
            while (root.InnerException != null)
            {
                root = root.InnerException;
            }

            // The cause line is added only when a nested exception exists, so a single exception
            // is not printed twice. After this step, everything built so far, from timestamp to
            // cause, is copied without line breaks into LastErrorForPscanServ.
            if (!ReferenceEquals(root, ex))
            {
                sb.Append(Environment.NewLine);
                sb.Append("原因: ");
                AppendExceptionHeader(sb, root);
            }

            // エラー文言格納（PscanServ用：改行を除去した1行）
            LastErrorForPscanServ = sb.ToString().Replace("\r", "").Replace("\n", "");

            // ---- 原因チェイン（深さ付き）-------------------------

            sb.Append(Environment.NewLine);
            // The chain and stack sections are appended after that copy, so the one-line summary
            // never contains them.
            sb.Append("原因チェーン:");

            Exception cur = ex;
            // Depth 0 is the outer exception; for example, an IOException wrapping a
            // Win32Exception prints [0] IOException and then [1] Win32Exception.
            int depth = 0;
            while (cur != null)
            {
                sb.Append(Environment.NewLine);
                sb.Append("  [");
                sb.Append(depth);
                sb.Append("] ");
                AppendExceptionHeader(sb, cur);

                cur = cur.InnerException;
                depth++;
            }

            // ---- スタックトレース（例外ごと・深さ付き）-------------------------

            cur = ex;
            depth = 0;
            while (cur != null)
            {
                // An exception that was never thrown has no stack trace and is skipped, but depth
                // still advances so the numbers match the chain list.
                if (!string.IsNullOrEmpty(cur.StackTrace))
                {
                    sb.Append(Environment.NewLine);
                    sb.Append("スタック[");
                    sb.Append(depth);
                    sb.Append("]:");
                    sb.Append(Environment.NewLine);
                    sb.Append(cur.StackTrace);
                }

                cur = cur.InnerException;
                depth++;
            }
        }

        /// <summary>
        /// 例外ヘッダー対象の文字列を生成
        /// </summary>
        private static void AppendExceptionHeader(StringBuilder sb, Exception ex)
        {
            sb.Append(ex.GetType().FullName);
            sb.Append(": ");
            sb.Append(ex.Message);
        }
    }

}
