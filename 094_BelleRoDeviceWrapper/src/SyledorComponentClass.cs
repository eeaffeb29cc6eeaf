using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// SYLEDOR Component Class.
    /// </summary>
    public unsafe partial class SyledorComponentClass : IDisposable
    {
        /// <summary>
        /// Component pointer.
        /// </summary>
        IUIC_Component* _component;

        /// <summary>
        /// Flag for if the default is polling.
        /// </summary>
        bool _defaultIsPolling;

        /// <summary>
        /// Initializes a new instance of the <see cref="SyledorComponentClass"/> class.
        /// </summary>
        /// <param name="component">Component pointer.</param>
        public unsafe SyledorComponentClass(IUIC_Component* component)
        {
            // Takes over the pointer as given, with no null check; it is released on Dispose or
            // finalization.
            _component = component;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="SyledorComponentClass"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2215:DisposeMethodsShouldCallBaseClassDispose")]
        ~SyledorComponentClass()
        {
            // The finalizer path frees the component when Dispose was skipped.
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
            // Both paths make the same release call.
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
            // Suppresses finalization so the release happens once.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
