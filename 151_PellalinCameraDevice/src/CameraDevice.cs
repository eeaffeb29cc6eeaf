/*
 * Runs the acquisition plugin device. StartListeningMode builds a queue of image tags from the
 * configuration, gets the camera from CameraFactory, initializes it and starts capturing with the
 * first tag's exposure, passing OnCameraImageReady as the callback for each image. Each callback
 * raises ImageReadyEvent asynchronously with the current tag, then dequeues the next tag and
 * returns its exposure to the camera. Camera errors and caught exceptions go through SetLastError,
 * which logs them and raises DeviceErrorEvent asynchronously; a camera error also ends listening
 * mode. The callback reads and advances _currentImageTag and _imageTags under _lock, while
 * StartListeningMode and EndListeningMode change them without it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellalin.CameraDevice.ErrorHandling;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.ImageAcquisitionInterface;

namespace Pellalin.CameraDevice
{
    public class CameraDevice : IImageAcquisitionInterface, IDisposable
    {
        /// <summary>
        /// Set by StartListeningMode. CreateWellQueue reads it for the tag list, and each image
        /// callback reads it for the settings attached to ImageReadyEventArgs.
        /// </summary>
        private IAcquisitionDeviceConfig _deviceConfig;

        // 
        // Member variables
        //

        private Queue<ImageTag> _imageTags = new Queue<ImageTag>();

        /// <summary>
        /// Tag of the image being exposed now. It goes into the next ImageReady event and is then
        /// replaced from the queue; EndListeningMode sets it to null.
        /// </summary>
        private ImageTag _currentImageTag;

        /// <summary>
        /// Handle on the Camera object (concrete implementation of ICamera)
        /// </summary>
        private ICamera _camera;
        
        /// <summary>
        /// Lock
        /// </summary>
        private volatile Object _lock = new Object();

        /// <summary>
        /// Logger
        /// </summary>
        private readonly ISoftwareLog _logger = Logger.CreateCameraLogger();

        ///
        /// <Summary>
        /// Constructor
        /// </summary>
        public CameraDevice()
        {
            // ErrorRegistration does its work once per process, so building further devices does
            // not register the error files again.
            ErrorRegistration.RegisterErrors();
        }

        #region IImageAcquisitionInterface Members

        public event ImageReady ImageReadyEvent;

        public event CommunicationError DeviceErrorEvent;

        /// <summary>
        /// Listen for exposure or strobe triggers and acquire a new image on each exposure.
        /// </summary>
        /// <returns>True if ok, else false</returns>
        public bool StartListeningMode(IAcquisitionDeviceConfig config)
        {
            try
            {
                _logger.Info("Start listening for camera triggers");

                // Verify configuration
                _deviceConfig = config;
                // With a null config the queue keeps its old contents, because CreateWellQueue
                // replaces it only for a non-null config.
                CreateWellQueue();

                // An empty tag list stops here, before the camera is touched, and returns false
                // without raising DeviceErrorEvent.
                if (!_imageTags.Any())
                {
                    _logger.Warning("No images to acquire");
                    return false;
                }

                // Identify and initialize camera
                _camera = CameraFactory.GetFc2Camera(_logger);
                // A null camera returns false with no error event and no subscription made.
                if (_camera == null)
                {
                    return false;
                }

                // Subscribed before Initialize, so any CameraErrorEvent raised from here on goes
                // to SetLastError and ends listening mode.
                _camera.CameraErrorEvent += OnCameraErrorEventHandler;

                if (!_camera.Initialize())
                {
                    return false;
                }

                // The first tag is dequeued here and its exposure starts capture; the callback
                // advances from there. With tags A, B and C, image 1 reports A and returns B's
                // exposure, image 2 reports B and returns C's, and image 3 reports C and returns 0
                // because the queue is empty.
                _currentImageTag = _imageTags.Dequeue();

                // Start acquisition
                return _camera.StartCapturing(_currentImageTag.Exposure, OnCameraImageReady);
            }
            catch (Exception exception)
            {
                // Removes the handler so a failed start leaves nothing attached to the camera,
                // which the factory shares.
                if (_camera != null)
                {
                    _camera.CameraErrorEvent -= OnCameraErrorEventHandler;
                }

                // Exceptions are not rethrown. Callers see false plus a DeviceErrorEvent.
                SetLastError(new ComponentError(AssemblyErrorCodes.StartListeningForCameraTriggersError, exception));

                return false;
            }
        }

        /// <summary>
        /// Exit listening for camera image triggers
        /// </summary>
        public void EndListeningMode()
        {
            try
            {
                _logger.Info("Exiting listening for camera triggers");
                // Logs the full call stack at debug level, showing which path ended listening mode
                // (a caller, or OnCameraErrorEventHandler).
                _logger.Debug(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", new System.Diagnostics.StackTrace(fNeedFileInfo: true)));
                _currentImageTag = null;

                if (_camera != null)
                {
                    // The handler is detached before StopCapturing, so errors raised while
                    // stopping do not call back into EndListeningMode.
                    _camera.CameraErrorEvent -= OnCameraErrorEventHandler;
                    _camera.StopCapturing();
                }
            }
            catch (Exception exception)
            {
                //Exiting has failed it will time out in the best scenario or fail in the not so pleasant scenario
                _logger.Warning("Error while stopping capture of images when exiting listening for camera triggers: " + exception.Message);
            }
        }

        #endregion IImageAcquisitionInterface Members

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Implements IDisposable pattern: http://www.codeproject.com/KB/cs/idisposable.aspx
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Further Dispose calls do nothing. With disposing false only the flag is set and the
            // camera is left alone.
            if (!_disposed)
            {
                if (disposing)
                {

                    if (_camera != null)
                    {
                        _camera.CameraErrorEvent -= OnCameraErrorEventHandler;
                        // Disposes the camera instance that CameraFactory returned.
                        _camera.Dispose();
                    }
                }
                
                _disposed = true;
            }
        }
        private bool _disposed;
        #endregion IDisposable Members

        /// <summary>
        /// Create the list of image tags to be captured, based on well configuration.
        /// </summary>
        private void CreateWellQueue()
        {
            if (_deviceConfig != null)
            {
                // The whole queue is replaced, and any tags left from an earlier run are dropped.
                _imageTags = new Queue<ImageTag>(_deviceConfig.GetImageTags());
            }
        }

        /// <summary>
        /// The camera calls this for each captured image. It returns the next exposure in ms, or 0
        /// when no tag is left, when ImageReadyEvent has no subscribers, or when an exception was
        /// caught.
        /// </summary>
        private int OnCameraImageReady(object sender, ImageInfo imageArgs)
        {
            _logger.Debug("CameraDevice.OnCameraImageReady entered.");

            int nextExposureMs = 0;

            lock (_lock)
            {
                try
                {
                    if (this.ImageReadyEvent != null)
                    {
                        // Builds a new ImageInfo from the camera's fields, so handlers get a
                        // different args object from the one the camera passed in.
                        var copyOfArgs = new ImageInfo(
                            imageArgs.Image,
                            imageArgs.Width,
                            imageArgs.Height,
                            imageArgs.Stride,
                            imageArgs.Format);
                        _logger.Debug("CameraDevice.OnCameraImageReady: Sending image event.");
                        var readyArgs = new ImageReadyEventArgs(_deviceConfig.GetSettings(), _currentImageTag, copyOfArgs);
                        // Each subscriber is started separately with BeginInvoke, so this callback
                        // does not wait for handlers. Because EndInvoke is never called, an
                        // exception thrown in a handler is not seen here.
                        foreach (ImageReady handler in ImageReadyEvent.GetInvocationList())
                        {
                            handler.BeginInvoke(this, readyArgs, null, null);
                        }

                        // The queue advances only inside the subscriber check. With no subscribers
                        // the tag stays the same and 0 is returned.
                        if (_imageTags.Count > 0)
                        {
                            _currentImageTag = _imageTags.Dequeue();
                            nextExposureMs = _currentImageTag.Exposure;
                        }
                    }
                }
                catch (Exception exception)
                {
                    SetLastError(new ComponentError(AssemblyErrorCodes.ImageProcessingError, exception));
                }
            }

            _logger.Debug(string.Format("CameraDevice.OnCameraImageReady exiting: nextExposureMs={0}", nextExposureMs));

            return nextExposureMs;
        }

        /// <summary>
        /// Forwards the camera's error, then ends listening mode, which also detaches this handler.
        /// </summary>
        private void OnCameraErrorEventHandler(object sender, CameraErrorEventArgs eventargs)
        {
            SetLastError(eventargs.Error);
            EndListeningMode();
        }

        /// <summary>
        /// Send error to subscribers
        /// </summary>
        /// <param name="error">The error to log and send</param>
        private void SetLastError(IComponentError error)
        {
            // A null error, or one without LastError, logs a generic message. Subscribers are
            // still notified with that same error object.
            if (error != null && error.LastError != null)
            {
                _logger.Error(error.LastError.ToString());
            }
            else
            {
                _logger.Error("CameraDevice error without error information.");
            }

            if (DeviceErrorEvent != null)
            {
                var errorArgs = new CommunicationErrorEventArgs(error);
                // Handlers run asynchronously through BeginInvoke, so SetLastError returns without
                // waiting for them, even when called from inside the image callback's lock.
                foreach (CommunicationError handler in DeviceErrorEvent.GetInvocationList())
                {
                    handler.BeginInvoke(this, errorArgs, null, null);
                }
            }
        }
    }
}
