/*
 * Waits for an asynchronous snap to leave the Exposing state, polling at a fixed interval up to a
 * timeout, and reports the result as queue events without a callback.
 */
using BelleRo.DeviceWrapper;
using BelleRo.StatusOutput;

namespace BelleRo.Hardware
{
    internal class WaitForExposeDoneItem : DeviceQueueItem
    {
        private readonly ICameraDevice _camera;
        private readonly int _intervalInMSec;
        private readonly int _timeoutInMSec;

        public WaitForExposeDoneItem(int operationID, ICameraDevice camera, int intervalInMSec, int timeoutInMSec) : base(operationID)
        {
            _camera = camera;
            _intervalInMSec = intervalInMSec;
            _timeoutInMSec = timeoutInMSec;
        }

        public override void Execute()
        {
            s_log.LogAtLevel(LogLevel.Debug, "Timing: Executing WaitForExposeDoneItem, timeout = " + _timeoutInMSec);
            // True means the status moved off Exposing; EndExpose and BeginTransfer are then
            // raised back to back, so the transfer phase is reported as started at once.
            if(WaitForCameraStatusChange(_camera, SnapStatus.Exposing, _intervalInMSec, _timeoutInMSec))
            {
                s_log.LogAtLevel(LogLevel.Debug, "Timing: WaitForExposeDoneItem");
                RaiseDeviceQueueEvent(DeviceQueueMessage.EndExpose, ID, null, null);
                RaiseDeviceQueueEvent(DeviceQueueMessage.BeginTransfer, ID, null, null);
            }
            else
            {
                s_log.Warn("WaitForExposeDoneItem: error in WaitForCameraStatusChange");
                // Timeout and cancel both land here; the Error event carries no message id and no
                // callback.
                RaiseDeviceQueueEvent(DeviceQueueMessage.Error, ID, null, null);
            }
        }
    }
}
