using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// AppUI Parameter Collection Class object.
    /// </summary>
    public unsafe partial class AppUIParameterCollectionClass : IDisposable
    {
        /// <summary>
        /// AppUI Parameter Collection pointer.
        /// </summary>
        IAppUIParameterCollection* _collection;

        /// <summary>
        /// Initializes a new instance of the <see cref="AppUIParameterCollectionClass"/> class.
        /// </summary>
        /// <param name="collection">AppUI Parameter Collection pointer.</param>
        public unsafe AppUIParameterCollectionClass(IAppUIParameterCollection* collection)
        {
            // Holds the given pointer with no null check; the release is tied to this object's
            // lifetime.
            _collection = collection;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="AppUIParameterCollectionClass"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2215:DisposeMethodsShouldCallBaseClassDispose")]
        ~AppUIParameterCollectionClass()
        {
            // Runs when Dispose was skipped, so the native collection is still freed.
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
            // The release is the same whether Dispose or the finalizer called it.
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
            // Without this call the finalizer would run the release again on an already released
            // pointer.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
