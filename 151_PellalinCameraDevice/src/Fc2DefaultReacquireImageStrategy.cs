/*
 * Recovers from a FlyCapture2 exception during capture by reading the current image from the
 * camera again. On a timeout it first empties the camera's retrieve buffer: it switches the
 * trigger source, fires software triggers until one frame is read, then restores the configured
 * source. The recapture loop puts GPIO pin 1 on its retry setting, signals camera-ready and calls
 * RetrieveBuffer again, flushing after each failure, and afterwards puts the pin back on its
 * next-image setting. Failed recaptures are counted in the shared retry metrics. Below the
 * configured limit a null image is substituted and Success is returned; above it,
 * TooManyImageErrors. Both retry loops check the cancellation delegate before each attempt.
 */
using System;
using FlyCapture2Managed;
using Pellalin.CameraDevice.ErrorHandling;
using FC2Exception = FlyCapture2Managed.FC2Exception;
using GALRARIX.CommonComponents.Logging;

namespace Pellalin.CameraDevice
{
    internal class Fc2DefaultReacquireImageStrategy : IFc2ReacquireImageStrategy
    {
        private readonly Fc2CameraHelper _cameraHelper;
        private readonly CameraConfig _cameraConfig;
        /// <summary>
        /// The counts live outside this class and are only incremented here, so the error total
        /// grows across calls until it is cleared through ICameraImageCaptureRetryMetrics.Reset.
        /// </summary>
        private readonly ICameraImageCaptureRetryMetrics _imageCaptureErrorMetrics;
        /// <summary>
        /// Defaults to "never canceled"; SetIsImageCaptureCanceledDelegate replaces it, which is
        /// why this field is not readonly.
        /// </summary>
        private Func<bool> _funcIsImageCaptureCanceled;
        private readonly Fc2ManagedCameraWrapper _managedCamera;
        private readonly ISoftwareLog _logger;
        private readonly bool _usingExternalHardwareTrigger;

        /// <summary>
        /// A null logger falls back to the prefixing camera logger. The other reference arguments
        /// are required, and usingExternalHardwareTrigger is passed on to every trigger-mode and
        /// camera-ready call.
        /// </summary>
        internal Fc2DefaultReacquireImageStrategy(
            CameraConfig cameraConfig,
            Fc2ManagedCameraWrapper managedCamera,
            Fc2CameraHelper cameraHelper,
            ICameraImageCaptureRetryMetrics imageCaptureErrorMetrics,
            bool usingExternalHardwareTrigger,
            ISoftwareLog logger)
        {
            if (managedCamera == null) { throw new ArgumentNullException("managedCamera"); }
            if (cameraHelper == null) { throw new ArgumentNullException("cameraHelper"); } 
            if (cameraConfig == null) { throw new ArgumentNullException("cameraConfig"); }
            if (imageCaptureErrorMetrics == null) { throw new ArgumentNullException("imageCaptureErrorMetrics"); }
            
            _managedCamera = managedCamera;
            _cameraHelper = cameraHelper;
            _cameraConfig = cameraConfig;
            _imageCaptureErrorMetrics = imageCaptureErrorMetrics;
            _funcIsImageCaptureCanceled = () => false;
            _logger = logger ?? Logger.CreateCameraLogger();
            _usingExternalHardwareTrigger = usingExternalHardwareTrigger;
        }


        public AssemblyErrorCodes RecaptureImageOnFc2Exception(
            FC2Exception exception, Format7Info format7Info, ref ManagedImage image)
        {
            if (format7Info == null) { throw new ArgumentNullException("format7Info"); }
            if (exception == null) { throw new ArgumentNullException("exception"); }
            if (image == null) { throw new ArgumentNullException("image"); }
            
            
            // Only timeouts flush first. If the flush fails, whether every attempt threw or
            // cancellation ended it, the method returns without trying a recapture.
            if (exception.Type == ErrorType.Timeout && !FlushRetrieveBuffer())
            {
                return AssemblyErrorCodes.FailedToFlushCameraRetrieveBuffer;
            }

            if (RecaptureImage(ref image))
            {
                return AssemblyErrorCodes.Success;
            }
            
            _imageCaptureErrorMetrics.IncrementNumberOfImageErrors();

            // Example with MaxImageErrors of 3: errors 1 to 3 each produce a null image and
            // Success. The fourth raises the count to 4, and since 4 > 3 the method returns
            // TooManyImageErrors.
            if (_imageCaptureErrorMetrics.NumberOfImageErrors > _cameraConfig.MaxImageErrors)
            {
                return AssemblyErrorCodes.TooManyImageErrors;
            }

            _logger.Warning(string.Format(
                "Image error #{0}: creating null image and going on", 
                _imageCaptureErrorMetrics.NumberOfImageErrors));

            // The null image is built in format7Info's layout, with the pixel format for the
            // configured bit depth, and reaches the caller through the ref parameter.
            _cameraHelper.CreateNullImage(format7Info, _cameraHelper.GetFmt7PixelFormat(_cameraConfig.BitDepth), ref image);
            return AssemblyErrorCodes.Success;
        }


        public void SetIsImageCaptureCanceledDelegate(Func<bool> funcIsImageCaptureCanceled)
        {
            if (funcIsImageCaptureCanceled == null) { throw new ArgumentNullException("funcIsImageCaptureCanceled"); }
            
            _funcIsImageCaptureCanceled = funcIsImageCaptureCanceled;
        }


        private bool FlushRetrieveBuffer()
        {
            // Trigger source 7u applies only while the flush runs; trigger mode and the
            // external-trigger flag stay as configured.
            _cameraHelper.EnableHardwareTriggerMode(
                requiredTriggerSource: 7u, 
                triggerModeType: _cameraConfig.TriggerMode, 
                externalHardwareTrigger: _usingExternalHardwareTrigger);

            var result = false;

            // If MaxRetrieveBufferRetries is zero or less, no frame is read and the flush reports
            // false. Cancellation before any successful read also returns false.
            for (var retryIndex = 0; retryIndex < _cameraConfig.MaxRetrieveBufferRetries; ++retryIndex)
            {
                if (_funcIsImageCaptureCanceled())
                {
                    _logger.Debug("FlushRetrieveBuffer: image capture stopped");
                    break;
                }
                
                _cameraHelper.FireSoftwareTrigger();
                
                try
                {
                    // The frame is read into a throwaway image only to empty the buffer; its
                    // contents are never used.
                    var waste = new ManagedImage();
                    _managedCamera.RetrieveBuffer(waste);
                    result = true;
                }
                catch (FC2Exception fc2Exception)
                {
                    _logger.Debug(string.Format(
                        "FlushRetrieveBuffer: software triggered RetrieveBuffer exception: {0}",
                        fc2Exception.Message));
                    continue;
                }
                break;
            }

            // Runs after success, cancellation or exhausted retries alike, so the configured
            // trigger source is always restored before returning.
            _cameraHelper.EnableHardwareTriggerMode(
                requiredTriggerSource: _cameraConfig.TriggerSource, 
                triggerModeType: _cameraConfig.TriggerMode, 
                externalHardwareTrigger: _usingExternalHardwareTrigger);
            
            return result;
        }


        private bool RecaptureImage(ref ManagedImage image)
        {
            // GPIO pin 1 keeps the retry setting for the whole loop and is switched to the
            // next-image setting at the end, whether or not an image was read.
            _cameraHelper.SetGpio1Settings(Fc2Registers.CAMERA_RDY_GPIO_FOR_RETRY_OF_LAST_IMAGE);

            var imageRetrieved = false;
            
            for (var retryIndex = 0; retryIndex < _cameraConfig.MaxRetrieveBufferRetries; ++retryIndex)
            {
                if (_funcIsImageCaptureCanceled())
                {
                    _logger.Debug("RecaptureImage: image capture stopped");
                    break;
                }

                // Each attempt signals camera-ready again before reading.
                _cameraHelper.SendCameraReadySignalToPellalin(_usingExternalHardwareTrigger);
                
                try
                {
                    _managedCamera.RetrieveBuffer(image);
                    imageRetrieved = true;
                }
                catch (FC2Exception fc2Exception)
                {
                    _logger.Debug(string.Format(
                        "RecaptureImage: RetrieveBuffer exception: {0}", fc2Exception.Message));
                    // The flush result is not checked, and the next iteration retries regardless.
                    // Example: with MaxRetrieveBufferRetries of 3 there are at most 3 reads here,
                    // and each failed read is followed by a flush with its own budget of up to 3
                    // reads.
                    FlushRetrieveBuffer();
                    continue;
                }

                break;
            }

            _cameraHelper.SetGpio1Settings(Fc2Registers.CAMERA_RDY_GPIO_FOR_NEXT_IMAGE);
            return imageRetrieved;
        }
    }
}
