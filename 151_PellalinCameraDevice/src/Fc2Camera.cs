using System;
using System.Threading;
using FlyCapture2Managed;
using Pellalin.CameraDevice.ErrorHandling;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.ImageAcquisitionInterface;
using ACE = Pellalin.CameraDevice.ErrorHandling.AssemblyErrorCodes;

namespace Pellalin.CameraDevice
{
    /// <summary>
    /// Camera access is serialized through _cameraLock, and capture runs on a pooled thread that
    /// holds that lock for the whole capture sequence.
    /// </summary>
    internal class Fc2Camera : ICamera, ICameraImageCaptureRetryCount, IDisposable
    {
        /// <summary>
        /// ConnectToCamera accepts only a camera whose reported model name matches this string
        /// exactly, compared ordinally.
        /// </summary>
        private const string CameraModel = "Chameleon CMLN-13S2M";
        private readonly ISoftwareLog _logger;
        private bool _isCaptureStarted;
        private bool _isInitialized;
        private readonly object _cameraLock = new object();
        private readonly Fc2ManagedCameraWrapper _managedCamera;

        private readonly Fc2CameraHelper _cameraHelper;

        private readonly CameraConfig _cameraConfig;
        private Format7Info _format7Info;

        private readonly IFc2ReacquireImageStrategy _reacquireImageStrategy;
        private readonly ICameraImageCaptureRetryMetrics _imageCaptureErrorMetrics;

        public int NumberOfImageCaptureRetries
        {
            get { return _imageCaptureErrorMetrics.NumberOfImageCaptureRetries; }
        }

        public int NumberOfImageErrors
        {
            get { return _imageCaptureErrorMetrics.NumberOfImageErrors; }
        }

        internal Fc2Camera(CameraConfig cameraConfig,
            Fc2ManagedCameraWrapper managedCamera,
            Fc2CameraHelper cameraHelper,
            IFc2ReacquireImageStrategy reacquireImageStrategy,
            ICameraImageCaptureRetryMetrics imageCaptureErrorMetrics,
            bool usingExternalHardwareTrigger, ISoftwareLog logger)
        {
            if (cameraConfig == null)
                throw new ArgumentNullException("cameraConfig");

            if (managedCamera == null)
                throw new ArgumentNullException("managedCamera");

            if (cameraHelper == null)
                throw new ArgumentNullException("cameraHelper");

            if (reacquireImageStrategy == null)
                throw new ArgumentNullException("reacquireImageStrategy");

            if (imageCaptureErrorMetrics == null)
                throw new ArgumentNullException("imageCaptureErrorMetrics");

            if (logger == null)
                throw new ArgumentNullException("logger");

            _cameraConfig = cameraConfig;
            _managedCamera = managedCamera;
            _cameraHelper = cameraHelper;
            _reacquireImageStrategy = reacquireImageStrategy;
            // The strategy polls this delegate so a reacquire can stop once capture has been
            // stopped.
            _reacquireImageStrategy.SetIsImageCaptureCanceledDelegate(IsImageCaptureStopped);
            _imageCaptureErrorMetrics = imageCaptureErrorMetrics;
            _logger = logger;
            UsingExternalHardwareTrigger = usingExternalHardwareTrigger;

            ErrorRegistration.RegisterErrors();
        }

        /// <summary>
        /// A second call after success only reapplies the register setup; a full reconnect happens
        /// only when that fails.
        /// </summary>
        public bool Initialize()
        {
            lock (_cameraLock)
            {
                _isCaptureStarted = false;

                // Retry and error counts are cleared on every Initialize, full or partial.
                _imageCaptureErrorMetrics.Reset();

                var hasConnectedToCamera = false;

                try
                {
                    if (_isInitialized)
                    {
                        _logger.Debug("Initializing camera (partial)");
                        if (SetupCameraForPellalin())
                        {
                            return true;
                        }
                        // Forces the full path below when the partial setup fails.
                        _isInitialized = false;
                    }

                    _logger.Debug("Initializing camera (full)");

                    // Up to four full attempts with a 50 ms pause between them; a failed power-on
                    // or Format7 setup moves on to the next attempt.
                    for (var i = 0; i < 4; i++)
                    {
                        if (i > 0)
                        {
                            _logger.Info(String.Format("Initialize retry #{0}", i));
                            Thread.Sleep(50);
                        }
                        hasConnectedToCamera = ConnectToCamera();
                        if (hasConnectedToCamera)
                        {
                            try
                            {
                                _cameraHelper.ResetCamera();
                                if (!_cameraHelper.CameraPowerOn(false))
                                {
                                    _logger.Warning("Could not turn on camera power after resest");
                                    continue;
                                }

                                if (_cameraConfig.LogCameraInfo)
                                {
                                    _cameraHelper.LogCameraInfo();
                                }

                                if (!SetFormat7Settings())
                                {
                                    continue;
                                }

                                // Capture is started briefly only to drain frames the camera had
                                // buffered before the reset.
                                _managedCamera.StartCapture();

                                //Toss stale images:
                                for (var k = 0; k < 5; k++)
                                {
                                    var image = new ManagedImage();
                                    _managedCamera.RetrieveBuffer(image);
                                }

                                _managedCamera.StopCapture();

                                // A missing hardware trigger returns at once with no further
                                // attempts, since retrying cannot change it.
                                if (!_cameraHelper.IsHardwareTriggerSupported())
                                {
                                    SetLastError(AssemblyErrorCodes.CameraDoesNotSupportExternalTrigger);
                                    return false;
                                }

                                if (SetupCameraForPellalin())
                                {
                                    _isInitialized = true;
                                    return true;
                                }
                            }
                            catch (Exception ex)
                            {
                                _logger.Warning(String.Format("Initialize exception: {0}", ex.Message));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reached only for exceptions outside the per-attempt try, for example during
                    // the partial setup.
                    SetLastError(ACE.UnableToConnectToCameraException, ex.Message);
                    return false;
                }

                // Tells the caller apart whether the camera was found but setup failed or no
                // matching camera connected at all.
                SetLastError(hasConnectedToCamera ? ACE.UnableToInitializeCamera : ACE.UnableToConnectToCamera);
                return false;
            }
        }

        /// <summary>
        /// Returns once the capture thread is queued; later failures come through CameraErrorEvent,
        /// not this result.
        /// </summary>
        public bool StartCapturing(int firstImageExposureMs, ImageReceived imageReceivedDelegate)
        {
            _logger.Debug("StartCapturing() entered");

            lock (_cameraLock)
            {
                try
                {
                    // Starting twice is harmless; only the first call starts the camera.
                    if (!_isCaptureStarted)
                    {
                        _isCaptureStarted = true;
                        _managedCamera.StartCapture();
                    }

                    // The pooled thread needs _cameraLock, which is held here, so it starts its
                    // work only after this method returns.
                    CaptureImagesAsync(firstImageExposureMs, imageReceivedDelegate);

                    return true;
                }
                catch (Exception ex)
                {
                    SetLastError(ex.Message);
                    return false;
                }
                finally
                {
                    _logger.Debug("StartCapturing() exiting");
                }
            }
        }

        public bool StopCapturing()
        {
            //Set variables to stop image capture.
            // Cleared before taking the lock so the capture loop, which holds the lock, sees the
            // stop and stops retrying or reporting.
            var wasCaptureStarted = _isCaptureStarted;
            _isCaptureStarted = false;
            lock (_cameraLock)
            {
                try
                {
                    if (wasCaptureStarted)
                    {
                        _managedCamera.StopCapture();
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    SetLastError(ex.Message);
                    return false;
                }
                finally
                {
                    _logger.Debug(String.Format("ImageCaptureRetriesSinceInit = {0}", _imageCaptureErrorMetrics.NumberOfImageCaptureRetries));
                }
            }
        }

        //Implement IDisposable.
        public void Dispose()
        {
            Dispose(true);

            //This object will be cleaned up by the Dispose method.
            //Therefore, you should call GC.SupressFinalize to
            //take this object off the finalization queue
            //and prevent finalization code for this object
            //from executing a second time.

            GC.SuppressFinalize(this);
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the
        // runtime from inside the finalizer and you should not reference
        // other objects. Only unmanaged resources can be disposed.
        protected virtual void Dispose(Boolean disposing)
        {
            _logger.Debug(String.Format("Dispose(disposing={0})", disposing));

            // Check to see if Dispose has already been called.
            if (_disposed)
            {
                _logger.Debug("Already disposed");
                return;
            }

            // If disposing equals true, dispose all managed and unmanaged resources.
            if (disposing)
            {
                if (_managedCamera != null)
                {
                    try
                    {
                        _managedCamera.Disconnect();
                    }
                    catch (Exception ex)
                    {
                        _logger.Warning(String.Format("Camera disconnect exception: {0}", ex.Message));
                    }
                    try
                    {
                        _managedCamera.Dispose();
                    }
                    catch (Exception ex)
                    {
                        _logger.Warning(String.Format("Camera dispose exception: {0}", ex.Message));
                    }

                    _isInitialized = false;
                }
            }
            // Indicate that the instance has been disposed.
            _disposed = true;
        }

        #region Generic Capture Functionalities

        //Use private variable to hold Event pointer
        private CameraError _camErrorEvent;
        private bool _disposed;

        private bool UsingExternalHardwareTrigger { get; set; }

        // Make AddEvent for this event public
        // Add event subclass provided by GALRARIX.
        public event CameraError CameraErrorEvent
        {
            // Lock-free add: rebuilds the combined delegate and retries while another thread
            // changed the field in between.
            add
            {
                // Cache event object because it could be null when directly test the null-ness.
                var eventObj = _camErrorEvent;
                while (true)
                {
                    var firstSubscribe = eventObj;
                    var copySubscribe = (CameraError)Delegate.Combine(firstSubscribe, value);
                    // Check if the field is equal to comparand.
                    // If true - replace the value of _eventObj with method pointer of copySubscribe.
                    // If false- copy the field value of _eventObj in to eventobj
                    eventObj = Interlocked.CompareExchange(ref _camErrorEvent, copySubscribe, firstSubscribe);
                    if (eventObj == firstSubscribe)
                    {
                        break;
                    }
                }
            }
            // Same compare-and-swap loop as add, so concurrent removes and adds are not lost.
            remove
            {
                // Cache event object because it could be null when directly test the null-ness.
                var eventObj = _camErrorEvent;
                while (true)
                {
                    var firstSubscribe = eventObj;
                    var copySubscribe = (CameraError)Delegate.Remove(firstSubscribe, value);
                    // Check if the field is equal to comparand.
                    // If true - replace the value of _eventObj.
                    // If false- copy the field value of _eventObj in to eventobj
                    eventObj = Interlocked.CompareExchange(ref _camErrorEvent, copySubscribe, firstSubscribe);
                    if (eventObj == firstSubscribe)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Every error path disposes the camera, so Initialize must run again before capturing.
        /// </summary>
        private void SetLastError(string error)
        {
            SetLastError(ACE.CameraError, error);
            Dispose();
        }

        private void SetLastError(ACE errorCode, string error)
        {
            var componentError = new ComponentError(errorCode, new object[] { error }, null);
            _logger.Error(string.Format("{0} {1}: {2}", componentError.ErrorID, errorCode, error));
            RaiseCameraError(componentError);
            Dispose();
        }

        private void SetLastError(ACE errorCode)
        {
            var componentError = new ComponentError(errorCode, null);
            _logger.Error(string.Format("{0} {1}", componentError.ErrorID, errorCode));
            RaiseCameraError(componentError);
            Dispose();
        }

        private void RaiseCameraError(ComponentError componentError)
        {
            var handler = _camErrorEvent;
            if (handler != null)
            {
                // Subscribers are called asynchronously so a handler cannot block the thread
                // holding the camera lock.
                foreach (CameraError subscriber in handler.GetInvocationList())
                {
                    subscriber.BeginInvoke(this, new CameraErrorEventArgs(componentError), null, null);
                }
            }
        }

        /// <summary>
        /// Captures images
        /// </summary>
        /// <param name="firstImageExposureMs"> </param>
        /// <param name="imageReceivedDelegate"></param>
        /// <returns></returns>
        private void CaptureImagesAsync(int firstImageExposureMs, ImageReceived imageReceivedDelegate)
        {
            Action<Tuple<ImageReceived, int>> doWork = CaptureImages;
            doWork.BeginInvoke(Tuple.Create(imageReceivedDelegate, firstImageExposureMs), null, null);
        }

        /// <summary>
        /// Loops image by image: the delegate's return value is the exposure for the next image,
        /// and zero or a negative value ends the sequence.
        /// </summary>
        private void CaptureImages(Tuple<ImageReceived, int> captureImagesParams)
        {
            var imageReceivedDelegate = captureImagesParams.Item1;

            var exposureMs = captureImagesParams.Item2;
            lock (_cameraLock)
            {
                var currentThreadPriority = Thread.CurrentThread.Priority;
                // Raised while waiting for triggers and retrieving frames; the original priority
                // is restored on exit because this is a pool thread.
                Thread.CurrentThread.Priority = ThreadPriority.Highest;

                try
                {
                    do
                    {
                        _cameraHelper.SetShutterMS(exposureMs);
                        _cameraHelper.SendCameraReadySignalToPellalin(UsingExternalHardwareTrigger);

                        //ManagedImage is inherited from DisposableObject.
                        //DisposableObject defines a finalizer which removes the need to call "Dispose()".
                        var image = new ManagedImage();
                        {
                            try
                            {
                                _logger.Debug("Waiting for camera trigger.");
                                // Waits in one-second slices for up to 301 seconds, checking
                                // between slices whether capture was stopped.
                                for (var retry = 300; retry >= 0; retry--)
                                {
                                    if (_cameraHelper.IsCameraTriggered(1000)) // wait up to a second
                                    {
                                        break;
                                    }
                                    if (IsImageCaptureStopped())
                                    {
                                        SetLastError(ACE.ImageCaptureStopped);
                                        return;
                                    }
                                    if (retry == 0) // Only free to do other stuff if other threads aren't waiting.
                                    {
                                        SetLastError(ACE.TimeoutWaitingForTriggerToCamera);
                                        return;
                                    }
                                }

                                // A null-looking image is turned into an FC2Exception so it goes
                                // through the same reacquire path as driver errors.
                                _managedCamera.RetrieveBuffer(image);

                                if (ImageUtility.IsNullImage(image)) // capture null image if FC2 internal inconsistency exceptions fail.
                                    throw new FC2Exception("Image ends with all zeros (no inconsistency error), assuming null image.");
                            }
                            catch (FC2Exception e)
                            {
                                _logger.Warning(string.Format("Error retrieving image buffer: {0}", e.Message));
                                if (IsImageCaptureStopped())
                                {
                                    //NOTE: We don't set an error in this case, because if we get here it's
                                    //      presumably because we stopped the camera from another thread.
                                    _logger.Warning(string.Format("Image capture stopped: {0}", e.Message));
                                    return;
                                }

                                // Increment number of capture retries for info/debugging; doesn't necessarily mean that subsequent image retrieval succeeded or failed.
                                //  (Image errors are counted by the caller when the image is processed.)
                                _imageCaptureErrorMetrics.IncrementNumberOfImageCaptureRetries();

                                // The strategy may replace the image; any code other than success
                                // aborts the capture thread with that error.
                                var errorCode = _reacquireImageStrategy.RecaptureImageOnFc2Exception(e, _format7Info, ref image);
                                if (errorCode != ACE.Success)
                                {
                                    SetLastError(errorCode);
                                    return;
                                }
                            }

                            exposureMs = ProcessImage(image, imageReceivedDelegate);

                            // A zero exposure ends the sequence; one more ready signal is sent so
                            // the instrument is not left waiting.
                            if (exposureMs == 0)
                            {
                                //send final ready signal
                                try
                                {
                                    _cameraHelper.SendCameraReadySignalToPellalin(UsingExternalHardwareTrigger);
                                }
                                catch (FC2Exception)
                                {
                                    _logger.Warning(string.Format("Error sending final camera ready signal"));
                                }
                            }
                        }
                    } while (exposureMs > 0 && !IsImageCaptureStopped());
                }
                catch (Exception e)
                {
                    SetLastError(ACE.CameraError, e.Message);
                }
                finally
                {
                    Thread.CurrentThread.Priority = currentThreadPriority;
                }
            }
        }

        private bool IsImageCaptureStopped()
        {
            return !_isCaptureStarted;
        }

        /// <summary>
        /// Copies receivedDataSize bytes out of the native image buffer, so the data stays valid
        /// after the ManagedImage is released.
        /// </summary>
        private static unsafe byte[] GetByteArrayFromManagedImage(ManagedImage image)
        {
            //Make copy of received image data
            var pImage = image.data;
            var dataSize = image.receivedDataSize;
            var buffer = new byte[dataSize];
            fixed (byte* pBufferStart = buffer)
            {
                var pBuffer = pBufferStart;
                for (var i = 0; i < dataSize; i++)
                {
                    *pBuffer = *pImage;
                    pBuffer++;
                    pImage++;
                }
            }
            return buffer;
        }

        /// <summary>
        /// Processes the image.
        /// </summary>
        /// <param name="image"> </param>
        /// <param name="imageReceivedDelegate"> </param> 
        /// <returns>The new exposure that was passed in by the caller of the "ImageReceivedDelegate" function.</returns>
        private int ProcessImage(ManagedImage image, ImageReceived imageReceivedDelegate)
        {
            var newExposureMs = 0;
            try
            {
                byte[] data;
                // 16-bit frames are shifted down to 12-bit values in the byte order the config
                // declares; 8-bit frames are copied as they are.
                if (_cameraHelper.GetFmt7PixelFormat(_cameraConfig.BitDepth) == PixelFormat.PixelFormatMono16)
                {
                    data = _cameraConfig.IsImageLittleEndianFromCamera ?
                        ImageUtility.BitShiftLittleEndian16To12Bit(image) :
                        ImageUtility.BitShiftBigEndian16To12Bit(image);
                }
                else
                {
                    data = GetByteArrayFromManagedImage(image);
                }

                if (_cameraConfig.SaveCameraImages)
                {
                    try
                    {
                        ImageUtility.SaveImageFromBuffer(data, image, BitMapPixelFormat);
                        ImageUtility.SaveManagedImage(image); //also needed for debugging when saving

                    }
                    catch (Exception ex)
                    {
                        _logger.Warning("SaveManagedImage() failed: " + ex.Message);
                    }
                }

                // An exception here or in conversion reports an error, disposes the camera and
                // returns 0, which ends the capture loop.
                newExposureMs = imageReceivedDelegate(this,
                                                      new ImageInfo(data, (int)image.cols, (int)image.rows,
                                                                    (int)image.stride, BitMapPixelFormat));
                return newExposureMs;
            }
            catch (Exception ex)
            {
                SetLastError(ex.Message);
            }
            return newExposureMs;
        }

        private System.Windows.Media.PixelFormat BitMapPixelFormat
        {
            get
            {
                var bitDepth = _cameraConfig.BitDepth;
                if (bitDepth == 8)
                {
                    return System.Windows.Media.PixelFormats.Gray8;
                }
                else if (bitDepth == 16)
                {
                    return System.Windows.Media.PixelFormats.Gray16;
                }
                return System.Windows.Media.PixelFormats.Gray8;
            }
        }

        private bool SetupCameraForPellalin()
        {
            //////////////////////////////////////////////////////////////////////////
            // Configuration registers that can only be set by the camera (read-only) #1
            // Timestamp Control
            _cameraHelper.SetFrameInfoRegister(_cameraConfig.EmbedFrameInfo);
            ////////////////////////////////////////////////////////////////////////// 
            // Configuration registers that can only be set by the camera (read-only) #3
            // GPIO Control - exposure/FrameInProgress, strobePin2  
            _managedCamera.WriteRegister(0x804, 0xC0000000); // "0xD1000000", "0xC0000000" and"0xD10C0000" also works
            //////////////////////////////////////////////////////////////////////////
            // Configuration registers that can only be set by the camera (read-only) #4
            // GPIO Control - exposure/FrameInProgress, strobePin2
            _managedCamera.WriteRegister(0x81C, 0xC2000000); // (0xC1110000)
            _managedCamera.WriteRegister(0x820, 0xC2000000); // (0xC1010000)
            /////////////////////////////////////////////////////////////////////////
            //careful not to do a spurious capture, disable image capture for safety
            _managedCamera.WriteRegister(0x928, 0x00000000);
            //////////////////////////////////////////////////////////////////////////
            // AutoExposureControl? on
            _managedCamera.WriteRegister(0x800, 0x80000000);
            // Rather than using constant, we just toggle on and off: AutoExposureControl? off
            _managedCamera.WriteRegister(0x800, 0x82000FFF);
            //////////////////////////////////////////////////////////////////////////
            //Enable Embedded Timestamp - Set Endianess with PP2
            const uint pp2 = 0x1048;
            // Only the top bit of this register is changed: clearing it selects little-endian and
            // setting it selects big-endian, so the other bits are kept.
            var eightBitOrSixteenBit = _managedCamera.ReadRegister(pp2);
            if (_cameraConfig.IsImageLittleEndianFromCamera)
            {
                eightBitOrSixteenBit &= 0x7fffffff;
            }
            else
            {
                eightBitOrSixteenBit |= 0x80000000;
            }
            _managedCamera.WriteRegister(pp2, eightBitOrSixteenBit);

            // A timeout of zero or less is replaced in the shared config with 8000 ms, the default
            // value, and the change is logged.
            if (_cameraConfig.ImageGrabTimeoutMS <= 0)
            {
                _logger.Warning(string.Format(
                    "Camera configuration ImageGrabTimeoutMS modified: {0} -> {1}",
                    _cameraConfig.ImageGrabTimeoutMS,
                    _cameraConfig.ImageGrabTimeoutMS = 8000));
            }
            //sets what to do when image capture fails, etc...
            _cameraHelper.SetFlyCapture2Config(_cameraConfig.ImageGrabTimeoutMS);

            //Need to set hardware trigger mode
            _cameraHelper.EnableHardwareTriggerMode(
                _cameraConfig.TriggerSource,
                _cameraConfig.TriggerMode,
                UsingExternalHardwareTrigger);

            //Set LargeStrobePin2 Needed Before We Can Trigger - in LargeStrobe - causes spurious picture capture.       
            _cameraHelper.SetGpio1Settings(0x27100010);

            // Wait for camera to be ready
            if (!_cameraHelper.WaitUntilReadyForTrigger())
            {
                // This path also disposes the camera, so the partial path in Initialize falls back
                // to a full reconnect.
                SetLastError("Timed out waiting for camera to be ready for trigger.");
                return false;
            }

            //success
            return true;
        }

        private bool SetFormat7Settings()
        {
            //Get camera so image format and mode.
            var error = false;
            // Mode0 only; the image settings below ask for the full sensor area it reports.
            _format7Info = _managedCamera.GetFormat7Info(Mode.Mode0, ref error);

            //Needed until SoftMax is upgraded to flycap2
            if (((uint)_cameraHelper.GetFmt7PixelFormat(_cameraConfig.BitDepth) & _format7Info.pixelFormatBitField) == 0)
            {
                return false;
            }

            //see notes in filename: Chameleon_SXGA_formats.pdf for a specific camera type you are using (in /docs else in flycap subfolder)
            var fmt7ImageSettings = new Format7ImageSettings
            {
                mode = Mode.Mode0,
                offsetX = 0,
                offsetY = 0,
                width = _format7Info.maxWidth,
                height = _format7Info.maxHeight,
                pixelFormat = _cameraHelper.GetFmt7PixelFormat(_cameraConfig.BitDepth),
            };

            //validate settings
            var format7Valid = false;
            _managedCamera.ValidateFormat7Settings(fmt7ImageSettings, ref format7Valid);
            if (!format7Valid)
            {
                return false;
            }

            //Sets format and mode on camera
            _managedCamera.SetFormat7Configuration(fmt7ImageSettings, _cameraConfig.RecommendedPacketSize);
            return true;
        }

        #endregion Generic Capture Functionalities

        /// <summary>
        /// Connects to each camera in turn and returns on the first whose model matches; a
        /// mismatched camera is connected but not disconnected before the next one is tried.
        /// </summary>
        private bool ConnectToCamera()
        {
            //get camera (assume only one attached for now) - eliminates need for connecting other cameras
            var busMgr = new ManagedBusManager();
            uint noOfCameras = busMgr.GetNumOfCameras();
            if (noOfCameras < 1)
            {
                _logger.Warning("No USB cameras found; is the camera's USB cable plugged into PC?");
                return false;
            }
            for (uint i = 0; i < noOfCameras; i++)
            {
                try
                {
                    var guid = busMgr.GetCameraFromIndex(i);
                    _managedCamera.Connect(guid);

                    //Verify camera is the correct model:
                    var camInfo = _managedCamera.GetCameraInfo();
                    if (string.CompareOrdinal(CameraModel, camInfo.modelName) == 0)
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {
                    _logger.Warning("Could not get camera information: " + e.Message);
                }
            }
            _logger.Warning(string.Format("Could not find \"{0}\" model camera", CameraModel));
            return false;
        }
    }
}
