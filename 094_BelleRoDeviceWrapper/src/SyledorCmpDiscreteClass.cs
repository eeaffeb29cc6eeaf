using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// SYLEDOR Discrete Component Class.
    /// </summary>
    public unsafe partial class SyledorCmpDiscreteClass : ICmpClassInterface
    {
        /// <summary>
        /// Discrete Component pointer.
        /// </summary>
        IMM50_CmpDiscrete* _component;

        /// <summary>
        /// Initializes a new instance of the <see cref="SyledorCmpDiscreteClass"/> class.
        /// </summary>
        /// <param name="component">Discrete Component pointer.</param>
        public unsafe SyledorCmpDiscreteClass(IMM50_CmpDiscrete* component)
        {
            // Keeps the discrete component pointer as given, with no null check, and releases it
            // later.
            _component = component;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="SyledorCmpDiscreteClass"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2215:DisposeMethodsShouldCallBaseClassDispose")]
        ~SyledorCmpDiscreteClass()
        {
            // The fallback release in case Dispose was never called.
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
            // Identical release on both paths; the flag is not acted on.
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
            // Suppresses finalization after release so the pointer is not freed twice.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
