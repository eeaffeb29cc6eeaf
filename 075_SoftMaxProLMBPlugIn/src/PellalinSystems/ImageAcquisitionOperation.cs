/*
 * Runs one image acquisition for a single well. Acquire checks that every request names the same
 * well and site setting, computes how many images to expect, hooks the controller and
 * capture-callback events and hands the requests to the imaging controller. Each captured image
 * decrements a shared count under a lock and is forwarded asynchronously to ImageCaptured
 * subscribers; when the count reaches zero a ManualResetEventSlim is set. When the controller
 * reports done, OnDoneEvent waits on that event up to a configured timeout and raises
 * AquisitionDone either way, recording a timeout error if images are still missing. Stop, error
 * cleanup and Dispose all set the event, zero the count and unhook.
 */
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    using SMMProperties = Properties;
	using SMMPW = SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData.SmmCalibrationFactory;

    internal class ImageAcquisitionOperation:
        ErrorHandlingImplDisposable,
        IImageAcquisitionOperation
    {
        /// <summary>
        /// Occurs when [image captured].
        /// </summary>
        public event ImageResultsHandler ImageCaptured
        {
            // Subscriptions go to the private _imageCaptured event, whose invocation list is
            // walked once per image in _ImagingController_ImageCaptured.
            add { _imageCaptured += value; }
            remove { _imageCaptured -= value; }
        }
        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            // Setting the event first releases any OnDoneEvent still waiting, and zeroing the
            // count makes the acquisition look finished. StopRead then halts the controller before
            // CleanUp unhooks the handlers, and AquisitionDone is raised with null event args.
            _operationCompleted.Set();
            _imagesToCapture = 0;
            if (_imagingController != null)
            {
                _imagingController.StopRead();
            }
            CleanUp();
            if (null != AquisitionDone)
            {
                AquisitionDone.Invoke(this, null);
            }
        }
        /// <summary>
        /// Occurs when [done].
        /// </summary>
        public event EventHandler AquisitionDone;
        /// <summary>
        /// Acquires the specified captureRequestParams.
        /// </summary>
        /// <param name="captureRequestParams">The captureRequestParams.</param>
        public void Acquire(IImageCaptureRequestParams captureRequestParams)
        {
            // A single request is wrapped in a one-element list so that both overloads share the
            // same validation and counting.
            Acquire(new List<IImageCaptureRequestParams> { captureRequestParams });
        }
        /// <summary>
        /// Acquires the specified image capture request parameters.
        /// </summary>
        /// <param name="captureRequestParams">The image capture request parameters.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.ArgumentException">All images must be acquired at same sites at same well</exception>
        public void Acquire(IEnumerable<IImageCaptureRequestParams> captureRequestParams)
        {
            try
            {
                // Null and empty input both throw ArgumentNullException, but the catch at the end
                // turns either into an ImageAcquisitionError through SetLastError, so these
                // exceptions do not leave Acquire.
                if (captureRequestParams == null)
                {
                    throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture,
                                                                  Properties.Resources.ExceptionArgumentNull));
                }
                IImageCaptureRequestParams[] imageCaptureRequestParamsArray = captureRequestParams.ToArray();

                if (!imageCaptureRequestParamsArray.Any())
                {
                    throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture,
                                                                  Properties.Resources.ExceptionArgumentNull));
                }
                // Every later request is compared with the first: its WellSites value and the row
                // and column of its well must match. This is needed because the controller reads
                // one well with the first request's site layout for the whole batch.
                var wellSite = (int)imageCaptureRequestParamsArray[0].WellSites;
                for (int idx = 1; idx < imageCaptureRequestParamsArray.Count(); idx++)
                {
                    if (((int)imageCaptureRequestParamsArray[idx].WellSites) != wellSite ||
                        imageCaptureRequestParamsArray[idx].Well.GetWell().ColumnIndex != imageCaptureRequestParamsArray[0].Well.GetWell().ColumnIndex ||
                        imageCaptureRequestParamsArray[idx].Well.GetWell().RowIndex != imageCaptureRequestParamsArray[0].Well.GetWell().RowIndex)
                    {
                        throw new ArgumentException("All images must be acquired at same sites at same well");
                    }
                }
                // The expected number of callbacks is the request count times the integer value of
                // the WellSites enum. For example, 3 channel requests with a WellSites value of 4
                // give 12, and each captured image later takes one off.
                _imagesToCapture = imageCaptureRequestParamsArray.Count()*wellSite;
                _imageCapturingCallback = ImageCapturedCallbackFactory.GenerateImageCaptureCallback();
                // HookEvents calls UnhookEvents, which sets _operationCompleted. The Reset must
                // therefore come after HookEvents, or OnDoneEvent would find the event already set
                // and not wait.
                HookEvents();
                _operationCompleted.Reset();
                if (_imagingController != null)
                {
                    _imagingController.RequestImages(imageCaptureRequestParamsArray, _imageCapturingCallback);
                }
                else
                {
                    // Without a controller nothing is requested, and the
                    // AccessingDisposedOperation error is recorded instead.
                    SetLastError(new ComponentError(AcquisitionErrors.AccessingDisposedOperation));
                }
            }
            catch (Exception ex)
            {
                SetLastError(new ComponentError(AcquisitionErrors.ImageAcquisitionError, ex));
            }
        }
        #region Private Event Handlers
        private event ImageResultsHandler _imageCaptured;
        #endregion
        #region Private Variables
        private IImageCapturedCallback _imageCapturingCallback;
        private readonly ISingleWellImagingController _imagingController;
        private readonly object _lockImages = new object();
        private readonly ISoftwareLog _logger = LoggerFactory.Logger;
        /// <summary>
        /// A set event means there is nothing more to wait for. It is set by the last captured
        /// image, by Stop, by CleanUp and by UnhookEvents, and it is reset only in Acquire.
        /// </summary>
        private ManualResetEventSlim _operationCompleted;
        /// <summary>
        /// Holds the number of images still expected; the capture callback decrements it under
        /// _lockImages.
        /// </summary>
        private int _imagesToCapture;
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageAcquisitionOperation" /> class.
        /// </summary>
        /// <param name="controller">The controller.</param>
        internal ImageAcquisitionOperation(ISingleWellImagingController controller)
        {
            // The completion event starts unset and the count starts at zero until Acquire sets
            // them.
            LMBErrorRegistration.RegisterErrors();
            IsThrowException = false;
            _imagingController = controller;
            _operationCompleted = new ManualResetEventSlim(false);
            _imagesToCapture = 0;
        }
        #endregion
        #region Private Static
        #endregion
        #region Private Methods

        /// <summary>
        /// Hooks the events.
        /// </summary>
        private void HookEvents()
        {
            // Unhooking first keeps a repeated call from attaching the same handler twice to the
            // same source.
            UnhookEvents();
            if (_imagingController != null)
            {
                _imagingController.OnError += _imagingController_Error;
                _imagingController.OnDone += OnDoneEvent;
            }
            if (_imageCapturingCallback != null)
            {
                _logger.Debug("xxx _imageCapturingCallback.ImageCaptured += _ImagingController_ImageCaptured;");
                _imageCapturingCallback.ImageCaptured += _ImagingController_ImageCaptured;
            }
        }

        /// <summary>
        /// On Done Event
        /// </summary>
        private void OnDoneEvent()
        {
            // When images remain, the handler blocks for up to AcquireSettingsRequestImageTimeOut
            // waiting for the last image. Wait returns true as soon as the event is set, so a
            // completed or stopped acquisition goes to the else branch, as does one with no images
            // left.
            if (IsImagesToCapture() && !_operationCompleted.Wait(LMBPlugInSettings.Default.AcquireSettingsRequestImageTimeOut))
            {
                LoggerHelper.Error(
                    String.Format(CultureInfo.CurrentCulture, LogMessageResources.ImageAcuisitionTimeOut,
                                  LMBPlugInSettings.Default.AcquireSettingsRequestImageTimeOut), true);
                // On timeout the error is recorded and AquisitionDone is raised, but the handlers
                // stay hooked, so late images still decrement the count and reach subscribers.
                SetLastError(AcquisitionErrors.ImageAcquisitionTimeOutError, false);
                if (null != AquisitionDone)
                {
                    AquisitionDone.Invoke(this, null);
                }
            }
            else
            {
                // Unhooking here also sets _operationCompleted. After that, late images from this
                // request no longer reach ImageCaptured.
                UnhookEvents();
                if (null != AquisitionDone)
                {
                    AquisitionDone.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Unhooks the events.
        /// </summary>
        protected override void UnhookEvents()
        {
            // The event is set before detaching so that any thread blocked in OnDoneEvent is
            // released, since no capture callback can set it once the handlers are unhooked.
            if (_operationCompleted != null)
            {
                _operationCompleted.Set();
            }
            if (_imagingController != null)
            {
                _imagingController.OnError -= _imagingController_Error;
                _imagingController.OnDone -= OnDoneEvent;
            }
            if (_imageCapturingCallback != null)
            {
                _logger.Debug("xxx _imageCapturingCallback.ImageCaptured -= _ImagingController_ImageCaptured;");
                _imageCapturingCallback.ImageCaptured -= _ImagingController_ImageCaptured;
            }
        }
        /// <summary>
        /// Determines whether [is images to capture].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [is images to capture]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsImagesToCapture()
        {
            lock (_lockImages)
            {
                // Zero or below counts as finished; the count can go negative if more images
                // arrive than were expected.
                return _imagesToCapture > 0;
            }
        }
        /// <summary>
        /// Called when [image captured].
        /// </summary>
        /// <param name="capturedImageInfo">The captureImageInfo.</param>
        private void _ImagingController_ImageCaptured(CapturedImageInfo capturedImageInfo)
        {
            lock (_lockImages)
            {
                // The decrement and the completion check run under one lock, so no other thread
                // can change the count between them. The nested lock in IsImagesToCapture is
                // allowed because Monitor locks are reentrant on the same thread.
                _imagesToCapture--;
                ImageResultsHandler imageCaptured = _imageCaptured;
                if (imageCaptured != null)
                {
                    _logger.Debug("xxx ImageAcquisitionOperation.ImageCaptured.BeginInvoke");
                    // Each subscriber is started separately with BeginInvoke, so this callback
                    // does not wait for handlers and one slow handler does not hold up the others.
                    // Handlers may therefore run concurrently and out of order.
                    foreach (ImageResultsHandler handler in imageCaptured.GetInvocationList())
                    {
                        handler.BeginInvoke(capturedImageInfo, null, null);
                    }
                }
                if (!IsImagesToCapture())
                {
                    _operationCompleted.Set();
                }
            }
        }
        /// <summary>
        /// Handles the Error event of the ImagingController control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="error">The error.</param>
        private void _imagingController_Error(object sender, IComponentError error)
        {
            // Controller errors are only recorded; the acquisition keeps waiting for OnDone or
            // Stop.
            SetLastError(error);
        }
        /// <summary>
        /// Cleans up.
        /// </summary>
        private void CleanUp()
        {
            // This runs under the image lock so that a capture callback cannot decrement the count
            // between the zeroing and the unhooking.
            lock (_lockImages)
            {
                if (_operationCompleted != null)
                {
                    _operationCompleted.Set();
                }
                _imagesToCapture = 0;
                UnhookEvents();
            }
        }
        #endregion
        #region Public Methods
        #endregion
        #region ErrorHandlingImplDisposable Members
        /// <summary>
        /// Called when [error clean up].
        /// </summary>
        protected override void OnErrorCleanUp()
        {
            // Error cleanup ends the acquisition the same way Stop does, but without calling
            // StopRead or raising AquisitionDone.
            CleanUp();
        }
        #endregion
        #region IErrorHandlingBase Interface Members

        /// <summary>
        /// The explicit interface implementation forwards to the inherited SetLastError.
        /// </summary>
        int IErrorHandling.SetLastError(IComponentError eError)
        {
            return SetLastError(eError);
        }
        #endregion

        #region IDisposable Members
        protected override void Dispose(bool disposing)
        {
            // CleanUp runs after the base disposal and still sets _operationCompleted, so the
            // event is disposed and cleared only afterwards.
            base.Dispose(disposing);
            CleanUp();
            _operationCompleted.Dispose();
            _operationCompleted = null;
        }

        #endregion
    }

    /// <summary>
    /// An operation state that carries the error which caused it; its base flags are fixed to error
    /// only.
    /// </summary>
    internal class OperationStateError : OperationState, IOperationStateError
    {
        #region Public Properties
        /// <summary>
        /// Gets the error.
        /// </summary>
        /// <value>
        /// The error.
        /// </value>
        public IComponentError Error { get; private set; }
        #endregion

        #region Private Static
        /// <summary>
        /// Gets the operation error state.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <returns></returns>
        internal static OperationState GetOperationErrorState(IComponentError error)
        {
            // Each call creates a new instance so that each one keeps its own error, unlike the
            // shared states on OperationState.
            return new OperationStateError(error);
        }
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="OperationStateError"/> class.
        /// </summary>
        /// <param name="error">The error.</param>
        OperationStateError(IComponentError error)
            : base(false, false, true)
        {
            Error = error;
        }
    }
    internal class OperationState : IOperationState
    {
        #region Public Properties
        /// <summary>
        /// Gets a value indicating whether this instance is success.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is success; otherwise, <c>false</c>.
        /// </value>
        public bool IsSuccess { get; private set; }
        /// <summary>
        /// Gets a value indicating whether this instance is canceled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is canceled; otherwise, <c>false</c>.
        /// </value>
        public bool IsCanceled { get; private set; }
        /// <summary>
        /// Gets a value indicating whether this instance is error.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is error; otherwise, <c>false</c>.
        /// </value>
        public bool IsError { get; private set; }
        #endregion

        #region Internal static
        /// <summary>
        /// Shared instances for the three outcomes that need no extra data, each with exactly one
        /// flag true.
        /// </summary>
        internal static OperationState s_OperationSuccess = new OperationState(true, false, false);
        internal static OperationState s_OperationCanceled = new OperationState(false, true, false);
        internal static OperationState s_OperationError = new OperationState(false, false, true);
        #endregion
        internal OperationState(bool isSuccess, bool isCanceled, bool isError)
        {
            IsSuccess = isSuccess;
            IsCanceled = isCanceled;
            IsError = isError;
        }
    }

}
