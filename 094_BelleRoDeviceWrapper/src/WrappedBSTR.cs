using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// Wrapper for a bstr. Gets around delayed calls to Marshal.FreeBSTR and also resolves
    /// the issue with FXCop test to handle dynamic memory allocation/deallocation.
    /// </summary>
    internal unsafe class WrappedBSTR : IDisposable
    {
        /// <summary>
        /// BSTR Character pointer.
        /// </summary>
        char* _wrappedString;

        /// <summary>
        /// Allocates an instance of the <see cref="WrappedBSTR"/> class.
        /// </summary>
        /// <param name="str">The initial string to allocate the buffer to.</param>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        private unsafe void Allocate(string str)
        {
            // This duplicates the constructor's body; it allocates a second BSTR with no free of
            // any earlier one.
            IntPtr strPtr = Marshal.StringToBSTR(str);
            _wrappedString = (char*)strPtr.ToPointer();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedBSTR"/> class.
        /// </summary>
        /// <param name="str">BSTR.</param>
        internal WrappedBSTR(string str)
        {
            // Allocates on the COM heap; the buffer must be released with FreeBSTR, never with
            // free or delete.
            IntPtr strPtr = Marshal.StringToBSTR(str);
            _wrappedString = (char*)strPtr.ToPointer();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="WrappedBSTR"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        ~WrappedBSTR()
        {
            // Runs only when Dispose was not called, because Dispose suppresses finalization.
            IntPtr strPtr = new IntPtr(_wrappedString);
            Marshal.FreeBSTR(strPtr);
        }

        /// <summary>
        /// Gets the bstr.
        /// </summary>
        /// <returns>BSTR as a character pointer (char *).</returns>
        internal unsafe char* GetBSTR()
        {
            // The pointer stays valid only until Dispose or finalization, so native callers must
            // not keep it after that.
            return _wrappedString;
        }

        /// <summary>
        /// Disposal.
        /// </summary>
        private void ReleaseUnmanagedResources()
        {
            // The finalizer path and the non-disposing path share this release.
            IntPtr strPtr = new IntPtr(_wrappedString);
            Marshal.FreeBSTR(strPtr);
        }

        /// <summary>
        /// Dispose (IDisposable).
        /// </summary>
        /// <param name="disposing">Dispose is being called from IDisposable instead of the default.</param>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches free the same pointer; which one runs depends only on the caller.
            if (disposing)
            {
                IntPtr strPtr = new IntPtr(_wrappedString);
                Marshal.FreeBSTR(strPtr);
                _wrappedString = null;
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
            // Finalization is suppressed after the free so the BSTR is not released a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
