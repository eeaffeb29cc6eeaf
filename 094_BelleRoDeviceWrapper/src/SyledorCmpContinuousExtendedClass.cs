using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// SYLEDOR Extended Component Class.
    /// </summary>
    public unsafe partial class SyledorCmpContinuousExtendedClass : ICmpClassInterface
    {
        /// <summary>
        /// Continuous Extended Componernt pointer.
        /// </summary>
        IMM50_CmpContinuousExtended* _component;

        /// <summary>
        /// Initializes a new instance of the <see cref="SyledorCmpContinuousExtendedClass"/> class.
        /// </summary>
        /// <param name="component">Continuous Extended Component pointer.</param>
        public unsafe SyledorCmpContinuousExtendedClass(IMM50_CmpContinuousExtended* component)
        {
            // Keeps the pointer as given, with no null check; release happens on Dispose or
            // finalization.
            _component = component;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="SyledorCmpContinuousExtendedClass"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2215:DisposeMethodsShouldCallBaseClassDispose")]
        ~SyledorCmpContinuousExtendedClass()
        {
            // The finalizer runs the same release as Dispose.
            ReleaseUnmanagedResources();
        }

        #region IDisposable Members
        /// <summary>
        /// Dispose (IDisponsable).
        /// </summary>
        /// <param name="disposing">Dispose is being called from IDisposable instead of the default.</param>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The disposing flag does not change what is released.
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
            // Skips the finalizer after an explicit release.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Gets the usage of the component.
        /// </summary>
        /// <returns>The usage text.</returns>
        public virtual string CmpGetUsage()
        {
            // Always returns an empty string, whatever the component holds; an override must
            // supply real usage text.
            return "";
        }
    }
}
