/*
 * Turns the event-driven acquisition operation into a blocking request for a single image.
 * AcquireImage attaches handlers and writes the exposure into a private copy of the request
 * parameters. It resets two signals, asks the operation to acquire, then waits for both the
 * image-captured and the acquisition-done signal, up to a configured timeout. The capture handler
 * decrements a counter under a lock and stores the newest CapturedImageInfo. AcquireImage returns
 * that image's pixels and GetCapturedImage returns the image itself. Cancel and error cleanup zero
 * the counter, set both signals to release a waiter, mark the object canceled and detach the
 * handlers.
 */
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.ImagingDeviceInterface;
using SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure;
using BELLERO = BelleRo.Utilities;
using System;
using System.Threading;
using SoftMaxPro.LMBPlugIn.Settings.WellSites;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal class ImageCaptureCallBack : ErrorHandlingImplDisposable, IImageCaptureCallBack
    {
        /// <summary>
        /// Copy of the caller's request whose exposure is writable, so each AcquireImage can change
        /// the exposure without touching the caller's object.
        /// </summary>
        private class ExposureImageCaptureRequestParams : IImageCaptureRequestParams, IImageAcquisitionParameters
        {
            internal ExposureImageCaptureRequestParams(IImageCaptureRequestParams imageCaptureRequestParams)
            {
                ChannelName = imageCaptureRequestParams.ChannelName;                
                Well = imageCaptureRequestParams.Well;
                WellSites = imageCaptureRequestParams.WellSites;
                FineFocusUM = imageCaptureRequestParams.FineFocusUM;
                ExposureMS = imageCaptureRequestParams.ExposureMS;
                ExcitationEmissionWavelengthPair = imageCaptureRequestParams.ExcitationEmissionWavelengthPair;
            }

            public string ChannelName { get; private set; }            
            public int FineFocusUM { get; private set; }
            public int ExposureMS { get; set; }
            public ExcitationEmissionSmmWavelengthPair ExcitationEmissionWavelengthPair { get; private set; }
            public IGetWell Well { get; private set; }
            public Sites WellSites { get; private set; }
        }

        private readonly IImageAcquisitionOperation _imageAcquisitionOperation;
        /// <summary>
        /// Guards the outstanding-image counter and the stored last image against concurrent
        /// updates from the capture handler and CleanUp.
        /// </summary>
        private readonly object _lockImages = new object();
        /// <summary>
        /// Set once no images remain outstanding.
        /// </summary>
        private readonly ManualResetEventSlim _eventImageAcquired = new ManualResetEventSlim(false);
        /// <summary>
        /// Set by the operation's done event, or by CleanUp.
        /// </summary>
        private readonly ManualResetEventSlim _eventAcquisitionDone = new ManualResetEventSlim(false);
        /// <summary>
        /// Only CleanUp sets this and nothing resets it, so after a cancel or error cleanup it
        /// stays true.
        /// </summary>
        private bool _isCanceled;
        private readonly ExposureImageCaptureRequestParams _imageCaptureRequestParams;
        /// <summary>
        /// Images still expected for the current request; AcquireImage sets it to 1.
        /// </summary>
        private int _imagesToAcquire;
        private CapturedImageInfo _lastImage;

        internal static ImageCaptureCallBack GenerateCallBack(IImageAcquisitionOperation imageAcquisitionOperation, IImageCaptureRequestParams imageCaptureRequestParams)
        {
            // A null operation is rejected with a command-not-accepted ComponentException; the
            // request parameters are not checked here.
            if (imageAcquisitionOperation == null)
            {
                throw new ComponentException(AcquisitionErrorStatics.s_ErrorCommandNotAccepted);
            }
            return new ImageCaptureCallBack(imageAcquisitionOperation, imageCaptureRequestParams);
        }

        private ImageCaptureCallBack(IImageAcquisitionOperation imageAcquisitionOperation, IImageCaptureRequestParams imageCaptureRequestParams)
        {
            _imageCaptureRequestParams = new ExposureImageCaptureRequestParams(imageCaptureRequestParams);
            _imageAcquisitionOperation = imageAcquisitionOperation;
            _isCanceled = false;
        }

        public BELLERO.Image.Pixels AcquireImage(double exposure)
        {
            try
            {
                HookupEvents();
                // The cast drops the fraction, so an exposure of 12.9 is requested as 12 ms.
                _imageCaptureRequestParams.ExposureMS = (int)exposure;

                // Both signals are reset so that signals left over from an earlier request or a
                // cleanup cannot satisfy this wait.
                _eventImageAcquired.Reset();
                _eventAcquisitionDone.Reset();

                WaitHandle[] handles = new[] { _eventImageAcquired.WaitHandle, _eventAcquisitionDone.WaitHandle };

                // If the count is no longer positive by the check, for example because a capture
                // arrived already, the image signal is set ahead so the wait depends only on the
                // done signal.
                _imagesToAcquire = 1;
                if (!IsImagesToAcquire())
                {
                    _eventImageAcquired.Set();
                }
                _imageAcquisitionOperation.Acquire(_imageCaptureRequestParams);
                // WaitAll returns true only when both signals are set. A timeout counts as an
                // error only while an image is still outstanding. If the image arrived but the
                // done signal did not, execution continues and returns the image.
                if (!WaitHandle.WaitAll(handles, LMBPlugInSettings.Default.ImageRequestTimeOut))
                {
                    if (IsImagesToAcquire())
                    {
                        LoggerHelper.Error(LogMessageResources.ImageAcuisitionTimeOut, true);
                        SetLastError(AcquisitionErrors.ImageAcquisitionTimeOutError, false);
                        return null;
                    }
                }

                // Cancellation is only logged here; a stored image is still returned below.
                if (IsCancelled)
                {
                    LoggerHelper.Debug("ImageCaptureCallBack.AcquireImage canceled", false);
                }
                if (_lastImage != null)
                {
                    return _lastImage.ImagePixels;
                }

            }
            catch (Exception ex)
            {
                LoggerFactory.Logger.Error(ex.Message);
                LoggerFactory.Logger.Error(ex.StackTrace);
                // Exceptions are reported through the same handler as operation errors, with the
                // code ImageAcquisitionError, and the method then returns null.
                _imageAcquisitionOperation_OnError(this, new ComponentError(AcquisitionErrors.ImageAcquisitionError, ex));
            }
            finally
            {
                // Handlers are detached on every exit path, including timeout and exceptions.
                UnhookEvents();
            }
            return null;
        }

        private void _imageAcquisitionOperation_OnError(object sender, IComponentError error)
        {
            SetLastError(error);
        }

        private void _imageAcquisitionOperation_AquisitionDone(object sender, EventArgs e)
        {
            LoggerFactory.Logger.Debug("_imageAcquisitionOperation_AquisitionDone");
            _eventAcquisitionDone.Set();
        }

        private void _imageAcquisitionOperation_ImageCaptured(CapturedImageInfo capturedImageInfo)
        {
            LoggerFactory.Logger.Debug("_imageAcquisitionOperation_ImageCaptured");
            lock (_lockImages)
            {
                // Each capture lowers the count; when it reaches zero the image signal releases
                // the waiting AcquireImage.
                _imagesToAcquire--;
                _lastImage = capturedImageInfo;
                if (!IsImagesToAcquire())
                {
                    _eventImageAcquired.Set();
                }
            }
        }

        private bool IsImagesToAcquire()
        {
            lock (_lockImages)
            {
                return _imagesToAcquire > 0;
            }
        }

        public void Cancel()
        {
            CleanUp();
        }

        public bool IsCancelled
        {
            get { return _isCanceled; }
        }

        /// <summary>
        /// Returns the newest stored capture, or null if none has arrived.
        /// </summary>
        public CapturedImageInfo GetCapturedImage()
        {
            return _lastImage;
        }

        protected override void OnErrorCleanUp()
        {
            CleanUp();
        }

        /// <summary>
        /// Runs under the image lock so it cannot interleave with a capture decrement. Zeroing the
        /// count and setting both signals ends a blocked AcquireImage wait, and that wait then does
        /// not report a timeout because no image is outstanding.
        /// </summary>
        private void CleanUp()
        {
            lock (_lockImages)
            {
                _imagesToAcquire = 0;
                _eventImageAcquired.Set();
                _eventAcquisitionDone.Set();
                _isCanceled = true;
                UnhookEvents();
            }
        }

        private void HookupEvents()
        {
            _imageAcquisitionOperation.ImageCaptured += _imageAcquisitionOperation_ImageCaptured;
            _imageAcquisitionOperation.AquisitionDone += _imageAcquisitionOperation_AquisitionDone;
            _imageAcquisitionOperation.OnError += _imageAcquisitionOperation_OnError;
        }

        /// <summary>
        /// Runs both from CleanUp and from AcquireImage's finally block, so it can run twice for
        /// one request.
        /// </summary>
        protected override void UnhookEvents()
        {
            _imageAcquisitionOperation.ImageCaptured -= _imageAcquisitionOperation_ImageCaptured;
            _imageAcquisitionOperation.AquisitionDone -= _imageAcquisitionOperation_AquisitionDone;
            _imageAcquisitionOperation.OnError -= _imageAcquisitionOperation_OnError;
        }
    }
}
