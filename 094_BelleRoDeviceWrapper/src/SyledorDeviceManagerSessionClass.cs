using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// SYLEDOR Device Manager Session Class.
    /// </summary>
    public unsafe partial class SyledorDeviceManagerSessionClass : IDisposable
    {
        /// <summary>
        /// Session pointer.
        /// </summary>
        IUIC_DeviceManagerSessionClient* session;

        /// <summary>
        /// Initializes a new instance of the <see cref="SyledorDeviceManagerSessionClass"/> class.
        /// </summary>
        public unsafe SyledorDeviceManagerSessionClass()
        {
            // The session client is created here and released only by Destroy through Dispose.
            this.session = Module1.CreateDeviceManagerSessionClient();
        }

        /// <summary>
        /// Dispose (IDisposable).
        /// </summary>
        /// <param name="disposing">Dispose is being called from IDisposable instead of the default.</param>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // There is no finalizer, so an undisposed session is never destroyed by this class.
            if (disposing)
            {
                this.Destroy();
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // No finalizer is declared, so this call only keeps the standard dispose pattern.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
