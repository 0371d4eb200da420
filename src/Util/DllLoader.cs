/*
 * Checks a set of native DLLs before any P/Invoke call runs: each must load and must export the
 * named functions. Initialize first rejects empty, malformed or missing paths in a separate pass.
 * It then limits the process-wide DLL search to the default directories with
 * SetDefaultDllDirectories and adds each DLL's folder with AddDllDirectory so sibling dependencies
 * resolve. Finally it loads each DLL, looks up every function name with GetProcAddress and frees
 * the DLL again. The search settings are process-wide and stay in force after Initialize returns,
 * so later DllImport loads follow them too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PDFTimestampTypeA.Util
{
    public static class DllLoader
    {
        /// <summary>
        /// SetDefaultDllDirectories()で使用するフラグ
        /// </summary>
        private enum LoadLibrarySearch : UInt32
        {
            /// <summary>
            /// アプリケーションディレクトリ、AddDllDirectory()で登録したディレクトリ、System32 からのロードを許可
            /// （LOAD_LIBRARY_SEARCH_DEFAULT_DIRS）
            /// </summary>
            DEFAULT_DIRS = 0x00001000,
        };

        /// <summary>
        /// 標準ライブラリのデフォルトDLL検索パスの問題（現在のフォルダが検索パスに含まれる）、
        /// SetDefaultDllDirectories()により回避するDLL読み込みメソッド
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetDefaultDllDirectories", SetLastError = true)]
        private static extern bool
        SetDefaultDllDirectories(
            [In] UInt32 DirectoryFlags
        );

        /// <summary>
        /// Adds a folder to the process-wide list searched when LOAD_LIBRARY_SEARCH_DEFAULT_DIRS is
        /// in force. It returns a cookie, or zero on failure; the cookie is not kept here, so the
        /// folder stays registered for the life of the process.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "AddDllDirectory", SetLastError = true)]
        static extern IntPtr
        AddDllDirectory(
            [In] string NewDirectory
        );

        /// <summary>
        /// Once the default directories are set, a full path loads that exact file, while its own
        /// dependencies are looked for only in the application folder, the added folders and
        /// System32.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "LoadLibrary", SetLastError = true)]
        static extern IntPtr
        LoadLibrary(
            [In] string lpFileName
        );

        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary", SetLastError = true)]
        static extern bool
        FreeLibrary(
            [In] IntPtr hModule
        );

        /// <summary>
        /// No CharSet is given, so procName is marshaled as an ANSI string, matching the
        /// byte-string export lookup of GetProcAddress.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", SetLastError = true)]
        static extern IntPtr
        GetProcAddress(
            [In] IntPtr hModule,
            [In] string procName
        );

        /// <summary>
        /// 対象DLLとDLLから呼び出す関数情報を登録して,読み込みチェックを行う
        /// </summary>
        /// <param name="elements">チェック対象の情報配列（中身の重複は不可）</param>
        public static void Initialize(IEnumerable<DllLoaderElement> elements)
        {
            // null, 空文字列, 空白文字のみの要素が含まれていないこと
            foreach (var element in elements)
            {
                // All validation runs in this first pass, so a bad element anywhere fails before
                // any process-wide search setting changes.
                var dllPath = element.DllPath;
                // パス文字列として正常なこと（ファイル名に使用不可な文字が含まれていないこと）
                if (string.IsNullOrEmpty(dllPath))
                {
                    throw new ArgumentException("null, 空文字列, 空白文字のみの要素が含まれています。", "elements");
                }
                // ファイル名に使用できない文字が含まれていないこと
                if (dllPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                {
                    throw new ArgumentException("パス名に使用できない文字が含まれています(" + element.DllPath + ")。", "DllPath");
                }
                // 正規のパス文字列であること
                try
                {
                    // The result is discarded; only the exceptions of GetFullPath matter, such as
                    // NotSupportedException for "C:\a:b" or PathTooLongException.
                    Path.GetFullPath(dllPath);
                }
                catch (Exception e)
                {
                    throw new ArgumentException("正規のパス文字列でない要素が含まれています。", "elements", e);
                }
                // 読み込むファイルが存在すること
                if (!File.Exists(dllPath))
                {
                    throw new FileNotFoundException("DLLが見つかりませんでした。", dllPath);
                }
            }

            // This must come before the loading loop below. After this call the current directory
            // and PATH are no longer searched, so a same-named DLL placed there cannot be picked
            // up as a dependency.
            if (!SetDefaultDllDirectories((UInt32)LoadLibrarySearch.DEFAULT_DIRS))
            {
                var lastError = Marshal.GetLastWin32Error();
                throw new InvalidOperationException(string.Format("関数 {0} が失敗しました。 (Win32Error={1})", "SetDefaultDllDirectories", lastError));
            }

            // LoadLibrary & FreeLibrary の処理
            {
                // SetDefaultDllDirectories(LOAD_LIBRARY_SEARCH_DEFAULT_DIRS)だけでは、指定したDLLだけしか読み込むことが出来ないため
                // 同じディレクトリのDLLも読み込むことが出来るように、DLLを配置しているディレクトリを検索パスに追加する。
                var dirs = new Dictionary<string, bool>();
                // The dictionary serves as a set so each folder is added only once; for example
                // C:\lib\a.dll and C:\lib\b.dll register C:\lib a single time. Keys compare
                // case-sensitively, so one folder written with different case is added twice.
                foreach (var element in elements)
                {
                    var dllPath = element.DllPath;
                    string dir = Path.GetDirectoryName(dllPath);
                    if (!dirs.ContainsKey(dir))
                    {
                        // AddDllDirectory accepts only an absolute folder, so a relative DllPath
                        // fails here with a Win32 error even though File.Exists passed.
                        if (AddDllDirectory(dir) == IntPtr.Zero)
                        {
                            var lastError = Marshal.GetLastWin32Error();
                            throw new InvalidOperationException(string.Format("関数 {0} が失敗しました。 (Win32Error={1}, path={2})", "AddDllDirectory", lastError, dllPath));
                        }
                        dirs.Add(dir, true);
                    }
                }

                // 事前にすべてのDLLを読み込み・関数情報を取得し、読み込み可能か・必要な関数があるかをチェックする。
                // チェック後はすぐにDLLを解放するようにしている。
                foreach (var element in elements)
                {
                    var dllPath = element.DllPath;

                    // Loading runs the DLL's initialization once as a probe, so a missing
                    // dependency shows up here as a zero handle rather than at the first P/Invoke
                    // call.
                    IntPtr hModule = LoadLibrary(dllPath);
                    if (hModule == IntPtr.Zero)
                    {
                        var lastError = Marshal.GetLastWin32Error();
                        throw new DllNotFoundException(string.Format("DLLの読み込みに失敗しました。 (Win32Error={0}, path={1})", lastError, dllPath));
                    }

                    // 必要な関数が見つかることを確認する
                    foreach (var methodName in element.MethodNames)
                    {
                        // Each name must match an export exactly and case-sensitively. The first
                        // missing name frees the module and ends the whole check, so later
                        // elements are not probed.
                        if (GetProcAddress(hModule, methodName) == IntPtr.Zero)
                        {
                            var lastError = Marshal.GetLastWin32Error();
                            FreeLibrary(hModule);
                            throw new MissingMethodException(string.Format("関数が見つかりません。 (Win32Error={0}, path={1}, methodName={2})", lastError, dllPath, methodName));
                        }
                    }

                    // The probe reference is released here; a later DllImport call loads the DLL
                    // again through the search order set above.
                    FreeLibrary(hModule);
                }
            }
        }

        /// <summary>
        /// ─（テスト用）DLLが正常に有効か呼んで試す
        /// </summary>
        /// <param name="dllPath"></param>
        /// <returns></returns>
        private static bool IsDllLoadable(string dllPath)
        {
            // Returns false instead of throwing and does not read the Win32 error.
            IntPtr hModule = LoadLibrary(dllPath);
            if (hModule == IntPtr.Zero)
            {
                return false;
            }
            FreeLibrary(hModule);
            return true;
        }


        /// <summary>
        /// DLLの場所（フルパス）とDLLから呼び出す関数群を格納したデータクラス
        /// </summary>
        public class DllLoaderElement
        {
            /// <summary>
            /// The public constructor does not check this value; only Initialize validates it.
            /// </summary>
            public string DllPath { get; private set; }
            public string[] MethodNames { get; private set; }

            /// <summary>
            /// 情報設定のためのコンストラクタ
            /// </summary>
            /// <param name="dllPath">対象DLLの絶対パスのフルパス</param>
            /// <param name="methodNames">DLLから呼び出す関数群配列</param>
            public DllLoaderElement(string dllPath, string[] methodNames)
            {
                DllPath = dllPath;
                // The caller's array is stored as given, not copied, so later changes to it show
                // through.
                MethodNames = methodNames;
            }

            /// <summary>
            /// 情報設定のためのコンストラクタ
            /// </summary>
            /// <param name="dllPath">対象DLLの絶対パスのフルパス</param>
            /// <param name="methodInfos">DLLから呼び出す関数の MethodInfo 配列（関数名を使用）</param>
            internal DllLoaderElement(string dllPath, MethodInfo[] methodInfos)
            {
                // Unlike the public constructor, this one rejects an empty path or an empty
                // function list up front.
                if (string.IsNullOrEmpty(dllPath))
                {
                    throw new ArgumentNullException("dllPath", @"読み込みチェック対象のDLLファイルパスが指定されていません。");
                }
                if (methodInfos == null || methodInfos.Length == 0)
                {
                    throw new ArgumentNullException("methodInfos", @"読み込みチェック対象の関数情報が null です。");
                }

                DllPath = dllPath;
                var methodList = new List<string>();
                foreach (var methodInfo in methodInfos)
                {
                    // Only MethodInfo.Name is taken, so each name checked against the exports is
                    // the managed method name.
                    methodList.Add(methodInfo.Name);
                }
                MethodNames = methodList.ToArray();
            }
        }
    }
}
