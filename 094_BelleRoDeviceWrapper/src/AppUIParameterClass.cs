using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// AppUIParameter object.
    /// </summary>
    public unsafe partial class AppUIParameterClass : IDisposable
    {
        /// <summary>
        /// AppUI Parameter pointer.
        /// </summary>
        IAppUIParameter* _parameter;

        /// <summary>
        /// Initializes a new instance of the <see cref="AppUIParameterClass"/> class.
        /// </summary>
        /// <param name="parameter">AppUI Parameter pointer.</param>
        public unsafe AppUIParameterClass(IAppUIParameter* parameter)
        {
            // The pointer is taken as given with no null check; this wrapper becomes responsible
            // for releasing it.
            _parameter = parameter;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="AppUIParameterClass"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2215:DisposeMethodsShouldCallBaseClassDispose")]
        ~AppUIParameterClass()
        {
            // The finalizer path. It reaches the same release as Dispose, so the object is freed
            // even if Dispose is never called.
            ReleaseUnmanagedResources();
        }

        #region IDisposable Members
        /// <summary>
        /// Dispose (IDisposable).
        /// </summary>
        /// <param name="disposing">Dispose is being called from IDisposable instead of the default.</param>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches do the same thing, so the disposing flag has no effect here.
            if (disposing)
            {
                ReleaseUnmanagedResources();
            }
            else
            {
                ReleaseUnmanagedResources();
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // Suppresses the finalizer so the release does not run a second time after Dispose.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
