/*
 * Allocates an 8000-byte unmanaged buffer to receive a time-stamp token and exposes it through the
 * public Struct field, whose token.buf and buf_len describe the buffer. Dispose frees the buffer
 * and zeroes both fields, at most once.
 */
using System;
using System.Runtime.InteropServices;
using PDFTimestampTypeA.Interop;

namespace PDFTimestampTypeA.DigitalSignature.VelbebexTimestamp
{
    /// <summary>
    /// タイムスタンプサーバーからの応答（トークン）を受け取るバッファを管理
    /// </summary>
    internal class TSResponse : IDisposable
    {
        bool _disposed = false;

        /// <summary>
        /// データ長
        /// </summary>
        private const int BufferSize = 8000;

        /// <summary>
        /// 応答構造体（トークンのバッファは Dispose() で解放）
        /// </summary>
        public ASDTSTTimeStampResponse Struct;

        /// <summary>
        /// This is the same pointer as Struct.token.buf, and it becomes zero after Dispose.
        /// </summary>
        public IntPtr Handle => Struct.token.buf;

        private TSResponse() { }

        public static TSResponse Create()
        {
            var response = new TSResponse();

            try
            {
                var ptr = Marshal.AllocHGlobal(BufferSize);

                response.Struct = new ASDTSTTimeStampResponse()
                {
                    token = new ASDTSTTimeStampToken()
                    {
                        buf = ptr,
                        buf_len = BufferSize,
                    }
                };

                return response;
            }
            catch
            {
                // If the allocation throws, Struct is still its default with a zero buffer, so
                // this Dispose frees nothing and only marks the object disposed.
                response.Dispose();
                throw;
            }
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

            // Struct is a field, so these assignments change the stored value itself.
            if (Struct.token.buf != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(Struct.token.buf);
                Struct.token.buf = IntPtr.Zero;
                Struct.token.buf_len = 0;
            }

            _disposed = true;
        }

        ~TSResponse()
        {
            Dispose(false);
        }
    }
}
