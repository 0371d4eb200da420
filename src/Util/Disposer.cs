/*
 * Collects disposable objects on a stack and disposes them all, most recently added first, when it
 * is itself disposed. It has no locking, so all Add calls belong on one thread.
 */
using System;
using System.Collections.Generic;

namespace PDFTimestampTypeA.Util
{
    /// <summary>
    /// IDisposableを実装するクラスを格納用のスタックの機能を実装したクラス。
    /// （このクラスをIDisposableの実装部分に使う。）
    /// （特定クラスのIDisposableに特化したものではないため注意。
    /// 。（IDisposableを実装したどんなクラスでも利用可能。））
    /// 
    /// using (var disposer = new Disposer())
    /// {
    ///     disposable1 から disposableN を disposer.Add で挿し込む。（積む。）※順不不同。
    /// }
    /// 
    /// のようにして使うと、using終了時にDisposer.Dispose()が呼ばれ、
    /// 登録された次々とDisposeがコールされる。
    /// 
    /// Disposeの呼び出し順は、登録の逆順（後入れ先出し LIFO）になる。
    /// </summary>
    internal class Disposer : IDisposable
    {
        /// <summary>
        /// IDisposableを実装するクラスを格納用のスタック。
        /// </summary>
        private readonly Stack<IDisposable> _resources = new Stack<IDisposable>();

        /// <summary>
        /// IDisposableを実装したクラスを追加する。
        /// （条件:「_resources」フィールドに値追加される点の排他制御を行わないため、非スレッドセーフ。）
        /// </summary>
        /// <typeparam name="T">IDisposableを実装したクラス型。</typeparam>
        /// <param name="disposable">インスタンス。</param>
        public void Add<T>(T disposable) where T : IDisposable
        {
            // Null is rejected here so that Dispose never has to check entries.
            if (disposable == null)
            {
                throw new ArgumentNullException(@"disposable");
            }

            _resources.Push(disposable);
        }

        /// <summary>
        /// 引数がnullでない場合のみ、リソースを追加する。
        /// </summary>
        /// <typeparam name="T">IDisposableを実装したクラス型。</typeparam>
        /// <param name="resource"></param>
        /// <returns></returns>
        internal bool TryAddResource<T>(T resource) where T : class, IDisposable
        {
            // Null returns false instead of throwing, which suits optional resources.
            if (resource == null)
            {
                return false;
            }

            Add(resource);
            return true;
        }

        /// <summary>
        /// スタックに積まれた全てのIDisposableを実装したインスタンスに対し、
        /// Dispose()を呼ぶ。
        /// ↑このとき、Dispose()内で例外が発生しても、処理を継続する。
        /// ※Dispose()でまた登録は行わないこと
        /// </summary>
        public void Dispose()
        {
            // Popping empties the stack, so items are disposed in reverse order of Add, and a
            // second Dispose call does nothing.
            while (_resources.Count > 0)
            {
                IDisposable d = _resources.Pop();

                // An exception from one item is swallowed so that the remaining items are still
                // disposed.
                try
                {
                    d.Dispose();
                }
                catch
                {
                    // dispose()時に発生する例外は、戻り値で返したりログを出すのも無意味。
                    // 握りつぶす。
                }
            }
        }
    }
}
