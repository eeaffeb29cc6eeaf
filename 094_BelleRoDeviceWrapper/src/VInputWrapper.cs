using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;
using DalsaDex.Camera;
using static BelleRo.Utilities.ExceptionReporter;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Globals;


namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// VInput Device Driver Wrapper.
    /// </summary>
    public sealed unsafe partial class VInputWrapper : IDisposable
    {
        /// <summary>
        /// VInput Interface.
        /// </summary>
        IVInput* _vinput;

        /// <summary>
        /// Driver has been opened.
        /// </summary>
        bool _isOpen;

        /// <summary>
        /// Is driver library unload required?
        /// </summary>
        bool _isUnloadLibraryRequired;

        /// <summary>
        /// The instance has been disposed. So don't do it twice.
        /// </summary>
        bool _alreadyDisposed;

        /// <summary>
        /// Driver handle.
        /// </summary>
        HINSTANCE__* _vinputLibraryHandle;

        /// <summary>
        /// Pixel buffer size.
        /// </summary>
        int _nativePixelBufferSizeBytes;

        /// <summary>
        /// Native pitctures.
        /// </summary>
        byte * _nativePixelBuffer;

        /// <summary>
        /// Driver has been loaded.
        /// </summary>
        bool _isLoaded;

        /// <summary>
        /// Dependencies to this driver.
        /// </summary>
        readonly List<IntPtr> _librariesLoadedHandles = new List<IntPtr>();

        /// <summary>
        /// Check the device driver pointer.
        /// Helpful for making sure that the object has loaded or remains loaded. It is 
        /// an error to attempt calling the driver functions without correct initialization.
        /// </summary>
        private unsafe void CheckDeviceDriverPointer()
        {
            // Every driver call must pass this check, because calls made before Load or after
            // unload would go through a null interface.
            if (null == _vinput)
            {
                throw new DeviceWrapperFailureException("Cannot call vinput device that has not been loaded.");
            }
        }

        /// <summary>
        /// Prepare (or resize as necessary) a buffer to hold the incoming pixel data.
        /// </summary>
        /// <param name="byteCount">The count of bytes the buffer must hold.</param>
        [return: MarshalAs(UnmanagedType.U1)]
        private unsafe bool SizeNativePixelBuffer(int byteCount)
        {
            // The buffer only grows and never shrinks. Asking for 4096 bytes after 8192 keeps the
            // 8192-byte buffer.
            if (byteCount > _nativePixelBufferSizeBytes)
            {
                // We need to enlarge the buffer.
                byte* newPixelBuffer = (byte*)Module1.malloc((ulong)byteCount);
                // On failure the old buffer and its recorded size stay unchanged, so the caller
                // can continue with the smaller buffer.
                if (null == newPixelBuffer)
                {
                    return false;
                }

                // Delete the old buffer.
                Module1.free(_nativePixelBuffer);

                // Resize.
                _nativePixelBufferSizeBytes = byteCount;
                // The size and pointer are updated together, so the recorded size always matches
                // the current allocation.
                _nativePixelBuffer = newPixelBuffer;
            }
            return true;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="forceFreeLibrary">Is the library required to be freed forcibly?</param>
        private unsafe void _Unload([MarshalAs(UnmanagedType.U1)] bool forceFreeLibrary)
        {
            // The driver is closed before the VInput object is destroyed.
            if (_isOpen)
            {
                Close();
            }

            // Release the VInput object.
            if (null != _vinput)
            {
                // Release the callback.
                Module1.CamSetCallback(_vinputLibraryHandle, null);
                // Release the resources in the driver.
                if (!Module1.CamDestroyVInput(_vinputLibraryHandle, _vinput))
                {
                    // If this throws, the library handle and dependency handles are left unfreed
                    // and _isLoaded stays true.
                    throw new DeviceWrapperFailureException(string.Format(CultureInfo.InvariantCulture, "Could not destroy the vinput device driver."));
                }
                // Cleared so that a later _Unload or CheckDeviceDriverPointer sees the driver as
                // gone.
                _vinput = null;
            }

            // Free the library handle if necessary.
            HINSTANCE__ * libHandle = this._vinputLibraryHandle;
            if (libHandle != null)
            {
                // When neither flag is set, the handle is dropped while the library stays mapped
                // in the process.
                if (forceFreeLibrary || this._isUnloadLibraryRequired)
                {
                    bool freeLibraryFailed = 0 == Module1.FreeLibrary(libHandle);
                    if (freeLibraryFailed)
                    {
                        throw new DeviceWrapperFailureException("FreeLibrary failed while unloading the image acquisition driver");
                    }
                }
                // Cleared whether or not FreeLibrary was called, so the handle is never freed
                // twice.
                this._vinputLibraryHandle = null;
            }

            // Unload the dependency library handles if necessary.
            if ((forceFreeLibrary || this._isUnloadLibraryRequired))
            {
                // Dependencies are freed only after the driver library, and in load order; the
                // first failure throws and the rest stay loaded.
                foreach (IntPtr dependencyHandle in this._librariesLoadedHandles)
                {
                    bool freeLibraryFailed = 0 == Module1.FreeLibrary((HINSTANCE__*)dependencyHandle.ToPointer());
                    if (freeLibraryFailed)
                    {
                        throw new DeviceWrapperFailureException("FreeLibrary failed while unloading acquisition driver dependencies");
                    }
                }
            }
            // The list is cleared even when the libraries were not freed, so those handles are
            // forgotten.
            this._librariesLoadedHandles.Clear();
            _isLoaded = false;
        }

        /// <summary>
        /// Releases the driver and the native pixel buffer.
        /// </summary>
        private void Destroy()
        {
            if (!_alreadyDisposed)
            {
                // The driver is unloaded without forcing the library free, so only
                // _isUnloadLibraryRequired decides whether FreeLibrary runs.
                if (_isLoaded)
                {
                    // Force unload. To protect against users that do not call Unload
                    // when recreating the object.
                    _Unload(false);
                }
                // The pixel buffer is freed even when it was never allocated; it is set to null
                // afterwards.
                Module1.free(_nativePixelBuffer);
                _nativePixelBuffer = null;
                // Set last, so that if _Unload throws, a later Dispose tries the cleanup again.
                _alreadyDisposed = true;
            }
        }

        /// <summary>
        /// Initializes an instance of the <see cref="VInputWrapper"/> class.
        /// </summary>
        public VInputWrapper()
        {
        }

        #region IDisposable Members
        /// <summary>
        /// Dispose (IDisposable).
        /// </summary>
        /// <param name="disposing">Dispose is being called from IDisposable instead of the default.</param>
        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both paths run Destroy; _alreadyDisposed makes repeat calls do nothing.
            if (disposing)
            {
                Destroy();
            }
            else
            {
                Destroy();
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
        #endregion

        /// <summary>
        /// Gets a value indicating whether this device driver is open.
        /// </summary>
        /// <value>Is the device driver open?</value>
        public bool IsOpen
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _isOpen; }
        }

        /// <summary>
        /// Forcibly unloads the device driver from memory.
        /// By default, the destructor will unload the device driver once it goes out of scope. However, if .NET binds
        /// either the native driver libraries or the managed wrapper library itself, unloading the driver requires forcibly
        /// freeing the library when required by the user (calling this method).
        /// </summary>
        public void Unload()
        {
            // Unload is skipped unless the driver is loaded, so calling it twice is harmless.
            if (_isLoaded)
            {
                _Unload(true);
            }
        }

        /// <summary>
        /// Configures the driver.
        /// </summary>
        public void Configure()
        {
            // Configuration is refused while the camera is open.
            if (_isOpen)
            {
                throw new DeviceWrapperFailureException("Cannot configure a camera which is open.");
            }
            if (null != _vinput)
            {
                // The driver's configuration window is given the active window as its parent.
                Module1.CamConfigureVInput(_vinputLibraryHandle, Module1.GetActiveWindow());
            }
        }

        /// <summary>
        /// Notifies the device that live mode is starting.
        /// </summary>
        public void StartLiveMode(Pixels livePixels)
        {
            VInputCallback * viCallback = VInputCallbackWrapper.VICallback;
            // With no native callback set, nothing is done: no pixels are registered and no
            // pointer is passed.
            if (null != viCallback)
            {
                // Set the callback.
                Module1.SetLivePixels(viCallback, livePixels.Width, livePixels.Height, livePixels.BitDepth, livePixels.Stride);
                // The buffer belongs to the caller and must stay valid until StopLiveMode clears
                // the pointer.
                IntPtr livePixelPtr = livePixels.PixelData;
                this.CamSetParameterPtr(CameraParameter.LiveImagePtr, livePixelPtr.ToPointer());
            }
        }

        /// <summary>
        /// Notifies the device that live mode is stopping.
        /// </summary>
        public void StopLiveMode()
        {
            // Clearing the pointer stops the driver from writing into the caller's buffer after
            // live mode ends.
            this.CamSetParameterPtr(CameraParameter.LiveImagePtr, null);
        }
    }
}
