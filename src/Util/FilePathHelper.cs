/*
 * Small path checks used before files are read. IsPath matches a drive-letter or UNC prefix with a
 * pattern. IsValidPath tests whether a string can be turned into a full path. EnsureFileExists
 * combines that test with an existence check and throws a different exception for each failure.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace PDFTimestampTypeA.Util
{
    /// <summary>
    /// ファイルパスに関するヘルパークラス
    /// </summary>
    public static class FilePathHelper
    {
        public const string MessagePathInvalid = "出力ファイルパスの形式が不正です。";

        /// <summary>
        /// パスを示す文字列かどうか非常に簡易に調べる
        /// </summary>
        public static bool IsPath(string path)
        {
            // "の有無は気にしない
            return Regex.IsMatch(path.Trim('"'), @"^(([A-Za-z]:\\)|(\\\\))");
        }

        /// <summary>
        /// 渡された文字列が有効なファイルパスかを判定します。
        /// </summary>
        /// <param name="path">判定するファイルパス文字列</param>
        /// <returns>有効なファイルパスであれば true, そうでなければ false</returns>
        public static bool IsValidPath(string path)
        {
            // null, 空文字チェック
            if (string.IsNullOrEmpty(path))
                return false;

            // ファイル名に使用できない文字が含まれていないか
            if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                return false;

            // 正規のパス文字列であること
            try
            {
                // Only whether GetFullPath throws matters; for example "C:\a:b" fails, while
                // "..\x.pdf" passes and is resolved against the current directory.
                var _ = Path.GetFullPath(path);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 指定されたパスのファイルの存在を確認し、存在しない場合は FileNotFoundException をスローします。
        /// </summary>
        /// <param name="path">対象のファイルパス</param>
        /// <exception cref="System.ArgumentNullException">path が null または空の場合</exception>
        /// <exception cref="System.IO.FileNotFoundException">ファイルが存在しない場合</exception>
        public static void EnsureFileExists(string path)
        {
            // This is checked before IsValidPath so that empty input gives ArgumentNullException
            // rather than ArgumentException.
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException(nameof(path));

            if(!IsValidPath(path))
                throw new ArgumentException("Invalid file path.", nameof(path));

            // 絶対パスに変換（相対パスでもOK）
            string fullPath = Path.GetFullPath(path);

            // A relative path is resolved against the current working directory, and the exception
            // thrown carries that full path.
            if (!File.Exists(fullPath))
                throw new FileNotFoundException("The specified file was not found", fullPath);
        }
    }
}
