using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// HW Manager configurations class.
    /// </summary>
    public unsafe partial class HWManagerConfigurationsClass : IDisposable
    {
        /// <summary>
        /// Configs.
        /// </summary>
        IHWManagerConfigurations* config;

        /// <summary>
        /// Initializes a new instance of the <see cref="HWManagerConfigurationsClass"/> class.
        /// </summary>
        public unsafe HWManagerConfigurationsClass()
        {
            // Created on construction; the pointer lives until Dispose calls Destroy.
            config = Module1.CreateHWManagerConfigurations();
        }

        /// <summary>
        /// Gets the interface.
        /// </summary>
        /// <value>The interface.</value>
        public unsafe IHWManagerConfigurations* Interface
        {
            // The raw pointer is handed out without a reference count, so callers must not use it
            // after Dispose.
            get { return config; }
        }

        /// <summary>
        /// Dispose (IDisposable).
        /// </summary>
        /// <param name="disposing">Dispose is being called from IDisposable instead of the default.</param>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // Release happens only through explicit Dispose; no finalizer is declared, so
                // skipping Dispose keeps the native object alive.
                this.Destroy();
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
