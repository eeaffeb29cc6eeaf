using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// SYLEDOR Super Device Manager Session Class.
    /// </summary>
    public unsafe partial class SyledorSuperDeviceManagerSessionClass : IDisposable
    {
        /// <summary>
        /// Super DMS pointer.
        /// </summary>
        IUIC_SuperDeviceManagerSessionClient* superDMS;

        /// <summary>
        /// Initializes a new instance of the <see cref="SyledorSuperDeviceManagerSessionClass"/> class.
        /// </summary>
        public unsafe SyledorSuperDeviceManagerSessionClass()
        {
            // The native client is created here; Dispose releases it through Destroy.
            this.superDMS = Module1.CreateSuperDeviceManagerSessionClient();
        }

        /// <summary>
        /// Dispose (IDisposable).
        /// </summary>
        /// <param name="disposing">Dispose is being called from IDisposable instead of the default.</param>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Native release happens only on explicit Dispose. The class has no finalizer, so an
            // undisposed instance keeps its session.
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
            // Finalization is suppressed even though no finalizer is declared here.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
