using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// SYLEDOR Basic Component Class.
    /// </summary>
    public unsafe partial class SyledorCmpContinuousBasicClass : ICmpClassInterface
    {
        /// <summary>
        /// Continuous Basic Component pointer.
        /// </summary>
        IMM50_CmpContinuousBasic* _component;

        /// <summary>
        /// Initializes a new instance of the <see cref="SyledorCmpContinuousBasicClass"/> class.
        /// </summary>
        /// <param name="component">Continuous Basic Component pointer.</param>
        public unsafe SyledorCmpContinuousBasicClass(IMM50_CmpContinuousBasic* component)
        {
            // Keeps the pointer as given, with no null check; this wrapper releases it.
            _component = component;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="SyledorCmpContinuousBasicClass"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2215:DisposeMethodsShouldCallBaseClassDispose")]
        ~SyledorCmpContinuousBasicClass()
        {
            // The finalizer path; it makes the same release call as Dispose.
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
            // Both branches do the same thing.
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
            // Without the suppress call the finalizer would release again.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
