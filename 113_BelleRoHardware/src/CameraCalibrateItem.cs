/*
 * Runs the camera's alignment calibration as a queued step and reports only failures. Execute
 * starts calibration through ExecuteOption; when the device accepts it, _WaitForCalibrateDone
 * polls the busy parameter at the configured interval while showing a cancellable progress
 * indicator. A timeout or a user cancel sends the stop option once. The camera's ExtendedError
 * parameter, if readable, then decides the final result. Any result other than None becomes an
 * Error event carrying a message id, and success raises no event.
 */
using System;
using System.Runtime.Remoting.Lifetime;
using BelleRo.DeviceWrapper;
using BelleRo.ErrorHandling;
using BelleRo.Globals;

namespace BelleRo.Hardware
{
    internal class CameraCalibrateItem : DeviceQueueItem
    {
        private readonly ICameraDevice _camera;
        private readonly int _intervalInMSec;
        private readonly int _timeoutInMSec;
        private readonly DeviceQueueCallbackMethod _callbackMethod;
        
        public CameraCalibrateItem(int operationID, ICameraDevice camera, int intervalInMSec, int timeoutInMSec, DeviceQueueCallbackMethod callbackMethod) : base(operationID)
        {
            _camera = camera;
            _intervalInMSec = intervalInMSec;
            _timeoutInMSec = timeoutInMSec;
            _callbackMethod = callbackMethod;
        }

        public override void Execute()
        {
            // A zero return from the start option is treated as refusal and mapped to General
            // without waiting; any non-zero return enters the polling loop.
            ExtendedError error = _camera.ExecuteOption(VInputOption.OptionZallevelProcessingAlignmentCalibrationStart, 0, 0, 0, 0) != 0 ?
                _WaitForCalibrateDone() :
                ExtendedError.General;

            if (error != ExtendedError.None)
            {
                ErrorHandlingMessageId messageId = ConvertExtendedErrorToMessageId(error);
                // The shared conversion returns GeneralFailure for codes it has no entry for,
                // General among them, so that case is narrowed to a calibration-specific message.
                if (messageId == ErrorHandlingMessageId.GeneralFailure)
                {
                    messageId = ErrorHandlingMessageId.CalibrationFailedGeneral;
                }
                RaiseDeviceQueueEvent(DeviceQueueMessage.Error, ID, messageId, _callbackMethod);
            }
        }

        private ExtendedError _WaitForCalibrateDone()
        {
            var error = ExtendedError.None;
            IProgressStatus progress = null;
            try
            {
                progress = ProgressStatusService.ProgressBegin(DeviceQueueManager.FacilityId,
                                                                            1000,
                                                                            ProgressStatusOptions.EnableCancel,
                                                                            0,
                                                                            100);

                int i = 0;
                // The deadline is absolute wall-clock time; with a timeout of 5000 ms, the first
                // poll after five seconds sets done.
                var timeoutAt = DateTime.Now.AddMilliseconds(_timeoutInMSec);
                var didCancel = false;
                while (true)
                {
                    // A true result from WaitForCancel counts as a request to stop, just like a
                    // timeout.
                    bool done = DeviceQueueManager.WaitForCancel(_intervalInMSec);
                    if (DateTime.Now > timeoutAt)
                        done = true;
                    if (!done)
                    {
                        ++i;
                        // The progress value wraps through i % 100, so after 101 polls it shows 1
                        // again; a CancelRequested answer from the progress service also counts as
                        // done.
                        done = ProgressStatusService.ProgressContinue(progress, i % 100, 100) == ProgressOperationState.CancelRequested;
                    }
                    // didCancel makes sure the stop option is sent and UserAborted recorded only
                    // once; polling then goes on until the camera stops reporting busy.
                    if (done && !didCancel && _camera.IsOptionAvailable(VInputOption.OptionZallevelProcessingAlignmentCalibrationStop))
                    {
                        _camera.ExecuteOption(VInputOption.OptionZallevelProcessingAlignmentCalibrationStop, 0, 0, 0, 0);
                        error = ExtendedError.UserAborted;
                        didCancel = true;
                    }
                    // If the busy flag cannot be read, the loop ends at once instead of waiting.
                    if (_camera.GetParameterAvailability(CameraParameter.ZallevelProcessingCalibrationIsBusy) == ParameterAvailability.Unavailable)
                    {
                        break;
                    }
                    double statusValue;
                    _camera.GetParameter(CameraParameter.ZallevelProcessingCalibrationIsBusy, out statusValue);
                    if ((int)statusValue == 0) break;
                }

                // When readable, the camera's own error code replaces whatever was set above,
                // including UserAborted.
                if (_camera.GetParameterAvailability(CameraParameter.ExtendedError) != ParameterAvailability.Unavailable)
                {
                    double errVal;
                    _camera.GetParameter(CameraParameter.ExtendedError, out errVal);
                    error = (ExtendedError)(int)errVal;
                }
            }
            finally
            {
                // ProgressComplete runs even if a camera call throws, but only when ProgressBegin
                // returned an instance.
                if (progress != null)
                    ProgressStatusService.ProgressComplete(progress);
            }
            return error;
        }
    }
}
