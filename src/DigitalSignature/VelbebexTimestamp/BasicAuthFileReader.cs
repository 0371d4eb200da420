/*
 * Reads a key=value text file as UTF-8 and returns its "id" entry. Blank lines and lines starting
 * with # are skipped, keys compare without regard to case, and a repeated key keeps its last
 * value. A missing file, a malformed line, an access or I/O error, and an absent or empty id all
 * end in exceptions.
 */
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// タイムスタンプのBasic認証の情報ファイルのシンプル読み込み
    /// </summary>
    class BasicAuthFileReader
    {
        private readonly string _filePath;

        private const string KEY_ID = "id";
        public BasicAuthFileReader(string filePath)
        {
            // Only emptiness is checked here; whether the file exists is checked on each Load.
            if (string.IsNullOrEmpty(filePath))
                throw new System.ArgumentNullException(nameof(filePath));

            _filePath = filePath;
        }

        /// <summary>
        /// 認証ファイルを読み込みデータ保持
        /// </summary>
        /// <remarks>
        /// ・ファイルはBOM無しUTF-8 
        /// ・問題がある場合は例外を発行
        /// </remarks>
        public void Load(out string id)
        {
            // ファイル存在チェック
            if (!File.Exists(_filePath))
                throw new FileNotFoundException("認証情報ファイルが見つかりません。", _filePath);

            // エンコードは UTF-8 BOMなし
            Encoding encoding = new UTF8Encoding(false);

            // 読み込み処理
            var dict = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

            try
            {
                // UTF8Encoding(false) only affects writing; this StreamReader still detects and
                // skips a leading BOM when reading.
                using (var reader = new StreamReader(_filePath, encoding))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // 空行・コメント行は無視
                        string trimmed = line.Trim();
                        if (trimmed.Length == 0 || trimmed[0] == '#')
                            continue;

                        // The line is split at the first '=', so a value may contain '='. For
                        // example, "id = ab=c" gives key "id" and value "ab=c". A line that starts
                        // with '=' or has none throws.
                        int index = trimmed.IndexOf('=');
                        if (index <= 0)
                            throw new System.FormatException("不正なフォーマットの行があります: \"" + trimmed + "\"");

                        string key = trimmed.Substring(0, index).Trim();
                        string value = trimmed.Substring(index + 1).Trim();

                        // 上書き可能にしています
                        dict[key] = value;
                    }
                }
            }
            catch (System.UnauthorizedAccessException uae)
            {
                // Wraps the error with a message naming the credentials file. A FormatException
                // from a bad line is not caught here and passes through unchanged.
                throw new System.UnauthorizedAccessException("認証情報ファイルへのアクセスが拒否されました。", uae);
            }
            catch (System.IO.IOException ioe)
            {
                throw new System.IO.IOException("認証情報ファイルの読み込み中にエラーが発生しました。", ioe);
            }

            // サーバー認証のBasic認証ID文字列取得
            if (!dict.ContainsKey(KEY_ID) || string.IsNullOrEmpty(dict[KEY_ID]))
                throw new System.InvalidOperationException("認証情報ファイルに \"id\" が存在しないか空です。");
            // Values are trimmed, so a line such as "id=   " counts as empty and fails the check
            // above.
            id = dict[KEY_ID];
        }
    }
}
