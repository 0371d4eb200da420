/*
 * Supplies passwords for opening an encrypted PDF through one native password handle. The handle
 * starts with the owner and user passwords given to the constructor. MoveNextPassword then loads
 * each list entry in turn, first an empty string and then each line of the password file.
 */
using PDFTimestampTypeA.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// pdfのパスワード入力に関する機能を提供します。
    /// </summary>
    internal class PdfPasswordManager : IDisposable
    {
        private readonly PdfPasswordHandle _password;
        public IntPtr Handle { get { return _password.Handle; } }
        private readonly List<string> _passwordList = new List<string>();
        /// <summary>
        /// -1 means the constructor passwords are still loaded; the first MoveNextPassword lands on
        /// index 0, the empty-string entry.
        /// </summary>
        private int _passwordListIndex = -1;

        /// <summary>
        /// パスワードリストに関するインスタンスを生成します。
        /// </summary>
        public PdfPasswordManager(string ownerPassword, string userPassword)
        {
            _passwordList = new List<string>();
            _passwordList.Insert(0, string.Empty);
            _password = PdfPasswordHandle.Create(ownerPassword, userPassword);
        }

        /// <summary>
        /// パスワード指定ファイルを読み込みます。
        /// </summary>
        /// <param name="path">読み込むファイルのパス</param>
        public void ReadPasswordListFile(string path)
        {
            FilePathHelper.EnsureFileExists(path);
            // Lines are appended whole after the empty entry, including blank ones and without
            // trimming. Calling this twice adds the file's lines again.
            var passwordList = File.ReadAllLines(path);
            _passwordList.AddRange(passwordList);
        }

        /// <summary>
        /// パスワードリストを逐次で取得してパスワードのインスタンスを更新します。パスワードリストの要素＋１回実行可能です。
        /// </summary>
        /// <returns>パスワードリストの行のインデックスを１つ進めて、パスワードを取得した場合はtrue</returns>
        internal bool MoveNextPassword()
        {
            _passwordListIndex++;
            // With a two-line file the list holds three entries, so calls return true three times
            // and false after that.
            if (_passwordListIndex >= _passwordList.Count)
            {
                return false;
            }
            var password = _passwordList[_passwordListIndex];
            // Each entry is used as both the owner and the user password.
            _password.Update(password, password);
            return true;

        }
        /// <summary>
        /// パスワードリストのインデックスを初期状態に戻します。
        /// このメソッドは、パスワードリストのソースが変わる場合(ファイル読み込みや外部からパスワードを設定した後等)に使用します。
        /// </summary>
        internal void Reset()
        {
            _passwordListIndex = -1;
            _password.Update(string.Empty, string.Empty);
        }
        public void Dispose()
        {
            _password?.Dispose();
        }

    }
}
