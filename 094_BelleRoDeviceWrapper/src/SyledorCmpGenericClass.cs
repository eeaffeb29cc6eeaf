using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// SYLEDORCmp Generic Class.
    /// </summary>
    public unsafe partial class SyledorCmpGenericClass : ICmpClassInterface
    {
        /// <summary>
        /// Generic Component pointer.
        /// </summary>
        IMM50_SYLEDORComponent* _component;

        /// <summary>
        /// Initializes a new instance of the <see cref="SyledorCmpGenericClass"/> class.
        /// </summary>
        /// <param name="component">Generic Component pointer.</param>
        public unsafe SyledorCmpGenericClass(IMM50_SYLEDORComponent* component)
        {
            // Takes over the component pointer with no null check; the release runs on Dispose or
            // finalization.
            _component = component;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="SyledorCmpGenericClass"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2215:DisposeMethodsShouldCallBaseClassDispose")]
        ~SyledorCmpGenericClass()
        {
            // The finalizer calls the same release as Dispose, covering callers that never
            // dispose.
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
            // Both branches run the same release, so the flag does not change behaviour.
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
            // Finalization is suppressed so the release happens once per Dispose.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
