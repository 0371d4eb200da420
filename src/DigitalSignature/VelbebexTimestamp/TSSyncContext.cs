/*
 * Paces time-stamp requests through the native sync library. Create opens a context by label and
 * waits for clearance, trying up to 20 times with a 5-second pause between tries. It returns a
 * wrapper only once clearance is granted; otherwise it releases the context and throws.
 * SaveRequestTime records the moment of a request, and Dispose releases the context once.
 */
using System;
using System.Threading;
using PDFTimestampTypeA.Interop;

namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// 複数起動のスレッド網羅時のタイムスタンプ負荷対策
    /// </summary>
    internal class TSSyncContext : IDisposable
    {
        bool _disposed = false;
        private IntPtr _handle;
        public IntPtr Handle => _handle;
        private TSSyncContext(IntPtr handle)
        {
            _handle = handle;
        }

        public static TSSyncContext Create(string label, int timeoutMilliseconds = 0)
        {
            IntPtr handle = SyncTS64DllNative.TSCreateSyncContext(label);
            if (handle == IntPtr.Zero)
            {
                throw new InvalidOperationException("タイムスタンプの秒間隔が設定されていないか、設定ファイルが改ざんされている可能性があります。");
            }

            try
            {
                // In the worst case this is 20 waits of timeoutMilliseconds each plus 19 sleeps of
                // 5 seconds; with the default of 0 that is about 95 seconds of sleeping.
                for (int j = 0; j < 20; j++)
                {
                    if (SyncTS64DllNative.TSWaitForClearance(handle, timeoutMilliseconds))
                    {
                        // 待機完了
                        return new TSSyncContext(handle);
                    }
                    else
                    {
                        // There is no sleep after the last try, so failure is reported at once.
                        if (j < 19) Thread.Sleep(5 * 1000);
                    }
                }
            }
            catch (Exception)
            {
                // An exception from waiting or sleeping, such as ThreadInterruptedException,
                // releases the context before it is rethrown.
                SyncTS64DllNative.TSReleaseSyncContext(handle);
                throw;
            }

            SyncTS64DllNative.TSReleaseSyncContext(handle);
            throw new InvalidOperationException(string.Format("タイムスタンプ秒制限の同期に失敗しました（{0}回試行）。", 20));

        }

        /// <summary>
        /// 現在のタイミングでタイムスタンプを取得することを登録
        /// </summary>
        public void SaveRequestTime()
        {
            // Uses the handle kept from Create; after Dispose that handle is zero.
            SyncTS64DllNative.TSSaveRequestTime(_handle);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (_handle != IntPtr.Zero)
            {
                SyncTS64DllNative.TSReleaseSyncContext(_handle);
                _handle = IntPtr.Zero;
            }

            _disposed = true;
        }

        ~TSSyncContext()
        {
            Dispose(false);
        }
    }
}
