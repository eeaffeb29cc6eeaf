using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// HW Manager Dialog Launcher Class.
    /// </summary>
    public unsafe partial class HWManagerDialogLauncherClass : IDisposable
    {
        /// <summary>
        /// Dialog Launcher pointer.
        /// </summary>
        IHWManagerDlgLauncher* dlgLauncher;

        /// <summary>
        /// Initializes a new instance of the <see cref="HWManagerDialogLauncherClass"/> class.
        /// </summary>
        public unsafe HWManagerDialogLauncherClass()
        {
            // Each instance owns its own launcher from the factory in Module1.
            dlgLauncher = Module1.CreateHWManagerDlgLauncher();
        }

        /// <summary>
        /// Dispose (IDisposable).
        /// </summary>
        /// <param name="disposing">Dispose is being called from IDisposable instead of the default.</param>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Destroy is reached only through Dispose(true); there is no finalizer path.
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
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
