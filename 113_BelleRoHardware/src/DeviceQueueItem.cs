/*
 * Base class for every operation queued on the device queue, plus helpers the camera items share.
 * Each item carries an ID and implements Execute. Results and failures go out through the static
 * RaiseDeviceQueueEvent delegate, so one assignment configures all items at once. Error helpers
 * turn a camera's numeric ExtendedError parameter into an ErrorHandlingMessageId, log it and raise
 * an Error event. CopyAcquiredImageToPixels copies a finished frame row by row into a Pixels
 * buffer and fills capture metadata. WaitForCameraStatusChange polls snap status until it moves
 * off an expected value, times out or is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BelleRo.DeviceWrapper;
using BelleRo.ErrorHandling;
using BelleRo.Globals;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using Rectangle = BelleRo.Utilities.Rectangle;

namespace BelleRo.Hardware
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    internal abstract class DeviceQueueItem
    {
        /// <summary>
        /// One logger shared by all derived items; their Timing debug lines and error warnings go
        /// here.
        /// </summary>
        protected static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(DeviceQueueItem));
        /// <summary>
        /// Signature of the event sink: the message kind, the item ID, an optional payload such as
        /// a message id or AcquisitionData, and an optional per-operation callback.
        /// </summary>
        public delegate void RaiseEventDelegate(DeviceQueueMessage message, int id, object data, DeviceQueueCallbackMethod callback);

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceQueueItem"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        protected DeviceQueueItem(int id)
        {
            ID = id;
        }

        /// <summary>
        /// Static, so one assignment serves every item type. It must be set before any item that
        /// invokes it without a null check executes, or that call throws NullReferenceException.
        /// Derived classes can read it, while outside code can only set it.
        /// </summary>
        public static RaiseEventDelegate RaiseDeviceQueueEvent { protected get; set; }
        
        /// <summary>
        /// Operation ID passed to every event this item raises; the private setter fixes it at
        /// construction.
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// Runs the operation once; derived items report their outcome through
        /// RaiseDeviceQueueEvent rather than a return value.
        /// </summary>
        public abstract void Execute();

        /// <summary>
        /// One-to-one mapping from camera extended errors to user-facing message ids. Any code
        /// without a case, None included, yields GeneralFailure, which callers replace with a
        /// fallback suited to their context.
        /// </summary>
        protected static ErrorHandlingMessageId ConvertExtendedErrorToMessageId(ExtendedError error)
        {
            ErrorHandlingMessageId messageId;
            switch (error)
            {
                case ExtendedError.AllocateMemory:
                    messageId = ErrorHandlingMessageId.CameraAllocateMemory;
                    break;
                case ExtendedError.IncompatibleChannel:
                    messageId = ErrorHandlingMessageId.CameraIncompatibleChannel;
                    break;
                case ExtendedError.Timeout:
                    messageId = ErrorHandlingMessageId.CameraTimeout;
                    break;
                case ExtendedError.AllocateMemory256MB:
                    messageId = ErrorHandlingMessageId.CameraAllocateMemory256MB;
                    break;
                case ExtendedError.ExceedMaxFrameSize:
                    messageId = ErrorHandlingMessageId.CameraExceedMaxFrameSize;
                    break;
                case ExtendedError.Busy:
                    messageId = ErrorHandlingMessageId.CameraBusy;
                    break;
                case ExtendedError.Process:
                    messageId = ErrorHandlingMessageId.CameraProcess;
                    break;
                case ExtendedError.UserAborted:
                    messageId = ErrorHandlingMessageId.CameraUserAborted;
                    break;
                case ExtendedError.CircBufferFull:
                    messageId = ErrorHandlingMessageId.CameraCircBufferFull;
                    break;
                case ExtendedError.ZallevelAcquisitionBackgroundCorrectionInvalid:
                    messageId = ErrorHandlingMessageId.SnapBackgroundImageUnavailable;
                    break;
                case ExtendedError.ZallevelAcquisitionLightIntensityUnknown:
                    messageId = ErrorHandlingMessageId.SnapLightIntensityUnavailable;
                    break;
                case ExtendedError.ZallevelAcquisitionBackgroundCorrectionWrongSize:
                    messageId = ErrorHandlingMessageId.SnapBackgroundImageSizeError;
                    break;
                case ExtendedError.ZallevelCalibrationAlreadyInProgress:
                    messageId = ErrorHandlingMessageId.CalibrationInProgress;
                    break;
                case ExtendedError.ZallevelCalibrationImageSize:
                    messageId = ErrorHandlingMessageId.CalibrationImageSizeError;
                    break;
                case ExtendedError.ZallevelCalibrationNullImageSource:
                    messageId = ErrorHandlingMessageId.CalibrationNoImage;
                    break;
                case ExtendedError.ZallevelCalibrationTransformationNotFound:
                    messageId = ErrorHandlingMessageId.CalibrationTransformationNotFound;
                    break;
                case ExtendedError.ZallevelCalibrationUnavailable:
                    messageId = ErrorHandlingMessageId.CalibrationUnavailable;
                    break;
                case ExtendedError.ZallevelCalibrationUserAborted:
                    messageId = ErrorHandlingMessageId.CalibrationHaltedByUser;
                    break;
                default:
                    messageId = ErrorHandlingMessageId.GeneralFailure;
                    break;
            }

            return messageId;
        }

        /// <summary>
        /// Returns CameraGeneral when there is no camera, when ExtendedError is not readable, or
        /// when the code has no specific mapping; otherwise returns the mapped id.
        /// </summary>
        private static ErrorHandlingMessageId _GetCameraErrorId(ICameraDevice camera)
        {
            var messageId = ErrorHandlingMessageId.CameraGeneral;
            if (camera != null)
            {
                ParameterAvailability availability = camera.GetParameterAvailability(CameraParameter.ExtendedError);
                // Only ReadOnly and ReadWrite are read; any other availability value keeps the
                // general id.
                if (availability == ParameterAvailability.ReadOnly || availability == ParameterAvailability.ReadWrite)
                {
                    double errVal;
                    camera.GetParameter(CameraParameter.ExtendedError, out errVal);
                    // The parameter arrives as a double and is truncated to int before the enum
                    // cast, so 7.0 becomes code 7.
                    var errorCode = (int)errVal;
                    messageId = ConvertExtendedErrorToMessageId((ExtendedError)errorCode);

                    if (messageId == ErrorHandlingMessageId.GeneralFailure)
                        messageId = ErrorHandlingMessageId.CameraGeneral;    
                }
            }
            return messageId;
        }

        /// <summary>
        /// Logs a warning naming the calling operation, then raises an Error event whose payload is
        /// the message id derived from the camera's current extended error.
        /// </summary>
        protected static void RaiseCameraError(int queueItemID, string functionName, ICameraDevice camera, DeviceQueueCallbackMethod callback = null)
        {
            ErrorHandlingMessageId messageId = _GetCameraErrorId(camera);
            s_log.WarnFormat(System.Globalization.CultureInfo.CurrentCulture, "{0}: error: ID = {1}, messageId = {2}", functionName, queueItemID, messageId);
            RaiseDeviceQueueEvent(DeviceQueueMessage.Error, queueItemID, messageId, callback);
        }

        /// <summary>
        /// Builds a Pixels buffer from the frame identified by frameId and, when metadata is given,
        /// adds capture-time entries. Only CameraDeviceException is caught: it is reported and
        /// rethrown wrapped with a generic message, while other exceptions pass through unchanged.
        /// </summary>
        protected static Pixels CopyAcquiredImageToPixels(ICameraDevice camera, Dictionary<string, object> metadata, int frameId)
        {
            Pixels pixels;
            try
            {
                var cam = camera;
                if (cam == null) throw new CameraDeviceException("No Camera device is available to Snap a image");
                int width = cam.PixelWidth;
                int height = cam.PixelHeight;
                int bitDepth = cam.BitDepth;
                DateTime creationTime = cam.GetFrameTime(frameId);
                Rectangle cameraROI = cam.Roi;
                // A 32-bit depth is rejected before allocation; any other depth is handed to
                // Pixels.Factory.
                if (bitDepth != 32)
                {
                    pixels = Pixels.Factory(width, height, bitDepth);
                }
                else
                {
                    throw new CameraDeviceException("Invalid bit depth");
                }
                int stride = pixels.Stride;
                for (var rowIndex = 0; rowIndex < height; ++rowIndex)
                {
                    // Each row lands at rowIndex * stride in PixelData, so rows are spaced by the
                    // buffer's stride rather than the width; with a stride of 2048, row 3 starts
                    // at offset 6144.
                    cam.ReadRow(frameId, 0, rowIndex, width, bitDepth, pixels.PixelData, rowIndex * stride);
                }
                // Dictionary.Add throws ArgumentException if a key already exists, so the same
                // metadata dictionary cannot receive these entries twice.
                if (metadata != null)
                {
                    metadata.Add("CreationYear", creationTime.Year);
                    metadata.Add("CreationMonth", creationTime.Month);
                    metadata.Add("CreationDay", creationTime.Day);
                    // Milliseconds since local midnight of the frame time; 01:00:00.500 gives
                    // 3600500.
                    metadata.Add("CreationTime", (creationTime - creationTime.Date).TotalMilliseconds);
                    // ROI offsets are stored as doubles, recording where the frame sits on the
                    // camera chip.
                    metadata.Add("CameraChipOffsetX", (double)cameraROI.X);
                    metadata.Add("CameraChipOffsetY", (double)cameraROI.Y);
                }				
            }
            catch (CameraDeviceException e)
            {
                ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.ExceptionRethrown);
                throw new CameraDeviceException("Could not read pixels from acquired image", e);
            }
            return pixels;
        }

        /// <summary>
        /// Returns true as soon as the snap status differs from statusExpectedCurrent, and false on
        /// timeout or when WaitForCancel returns true. Each pass first waits intervalInMSec through
        /// WaitForCancel, so status is never checked before the first interval.
        /// </summary>
        protected static bool WaitForCameraStatusChange(ICameraDevice camera, SnapStatus statusExpectedCurrent, int intervalInMSec, int timeoutInMSec)
        {
            var timeoutAt = DateTime.Now.AddMilliseconds(timeoutInMSec);
            while (!DeviceQueueManager.WaitForCancel(intervalInMSec))
            {
                if (DateTime.Now > timeoutAt)
                {
                    // Exposure time is read only for the timeout log; -1 stays if the parameter is
                    // unavailable or unsupported, or the driver throws NotImplementedException.
                    double exposureTime = -1;
                    try
                    {
                        ParameterAvailability availability = camera.GetParameterAvailability(CameraParameter.ExposureTimeInMsec);
                        if(availability != ParameterAvailability.Unavailable && availability != ParameterAvailability.UnsupportedByDriver)
                            camera.GetParameter(CameraParameter.ExposureTimeInMsec, out exposureTime);
                    }
                    catch (NotImplementedException e)
                    {
                        ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.NonUserNodeIssue);
                    }
                    s_log.DebugFormat(System.Globalization.CultureInfo.CurrentCulture, "WaitForCameraStatusChange: timeout! ExpectedCurrent = {0}, interval = {1}, timeout = {2}, camera exposure time = {3}", statusExpectedCurrent, intervalInMSec, timeoutInMSec, exposureTime);
                    return false;
                }

                // The timeout is checked before status, so once the deadline has passed the status
                // is no longer read and the wait ends as a timeout.
                SnapStatus snapStatus = camera.GetAsyncSnapStatus(0);
                if (snapStatus != statusExpectedCurrent)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
