using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// SYLEDOR Component Binary Class.
    /// </summary>
    public unsafe partial class SyledorCmpBinaryClass : ICmpClassInterface
    {
        /// <summary>
        /// Binary Component pointer.
        /// </summary>
        IMM50_CmpBinary* _component;

        /// <summary>
        /// Initializes a new instance of the <see cref="SyledorCmpBinaryClass"/> class.
        /// </summary>
        /// <param name="component">Binary Component pointer.</param>
        public unsafe SyledorCmpBinaryClass(IMM50_CmpBinary* component)
        {
            // Keeps the binary component pointer as given, with no null check, for the life of
            // this wrapper.
            _component = component;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="SyledorCmpBinaryClass"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2215:DisposeMethodsShouldCallBaseClassDispose")]
        ~SyledorCmpBinaryClass()
        {
            // The fallback release for when Dispose was never called.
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
            // Both paths perform the same release.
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
            // Prevents the finalizer from running the release a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
