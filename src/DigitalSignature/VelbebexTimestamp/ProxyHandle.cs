/*
 * Copies a caller-built ASDTSTUProxy into unmanaged memory so native calls can take it by pointer,
 * and frees that memory at most once on Dispose or finalization. The copy is made once in Create,
 * so later changes to the caller's value do not reach the block.
 */
using System;
using System.Runtime.InteropServices;
using PDFTimestampTypeA.Interop;

namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// プロキシオプション用のハンドルを管理
    /// </summary>
    internal class ProxyHandle : IDisposable
    {
        bool _disposed = false;
        private IntPtr _handle;
        public IntPtr Handle => _handle;
        private ProxyHandle(IntPtr handle)
        {
            _handle = handle;
        }

        public static ProxyHandle Create(ASDTSTUProxy proxy)
        {
            IntPtr handle = IntPtr.Zero;
            try
            {
                handle = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ASDTSTUProxy)));
                // If the copy fails, the new block is freed before the exception is rethrown, so
                // neither a wrapper nor the allocation outlives the failure.
                Marshal.StructureToPtr(proxy, handle, false);
            }
            catch
            {
                if (handle != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(handle);
                }
                throw;
            }
            return new ProxyHandle(handle);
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
                Marshal.FreeHGlobal(_handle);
                _handle = IntPtr.Zero;
            }

            _disposed = true;
        }

        ~ProxyHandle()
        {
            Dispose(false);
        }
    }
}
