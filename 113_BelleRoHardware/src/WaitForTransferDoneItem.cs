/*
 * Completes a snap: it waits for the camera to leave the Transferring state, then copies frame 0
 * into Pixels and sends it with the metadata as AcquisitionData in an EndTransfer event.
 */
using System.Collections.Generic;
using BelleRo.DeviceWrapper;
using BelleRo.StatusOutput;
using BelleRo.Utilities.Image;

namespace BelleRo.Hardware
{
    internal class WaitForTransferDoneItem : DeviceQueueItem
    {
        private readonly ICameraDevice _camera;
        private readonly int _intervalInMSec;
        private readonly int _timeoutInMSec;
        private readonly Dictionary<string, object> _metadata;
        private readonly DeviceQueueCallbackMethod _callbackMethod;

        public WaitForTransferDoneItem(int operationID, ICameraDevice camera, int intervalInMSec, int timeoutInMSec, Dictionary<string, object> metadata, DeviceQueueCallbackMethod callbackMethod) : base(operationID)
        {
            _camera = camera;
            _intervalInMSec = intervalInMSec;
            _timeoutInMSec = timeoutInMSec;
            _metadata = metadata;
            _callbackMethod = callbackMethod;
        }

        public override void Execute()
        {
            s_log.LogAtLevel(LogLevel.Debug, "Timing: Executing WaitForTransferDoneItem");
            // False covers both timeout and cancel, and leads to an Error event with no message
            // id.
            if(WaitForCameraStatusChange(_camera, SnapStatus.Transferring, _intervalInMSec, _timeoutInMSec))
            {
                // Capture-time entries are added to _metadata before it is wrapped, so the payload
                // carries them; an exception from the copy escapes Execute with no event.
                Pixels pixels = CopyAcquiredImageToPixels(_camera, _metadata, 0);
                var data  = new AcquisitionData(pixels, _metadata);
                RaiseDeviceQueueEvent(DeviceQueueMessage.EndTransfer, ID, data, _callbackMethod);
            }
            else
            {
                RaiseDeviceQueueEvent(DeviceQueueMessage.Error, ID, null, _callbackMethod);    
            }
        }
    }
}
