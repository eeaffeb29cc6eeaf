/*
 * Ends a camera frame sequence: it halts the sequence first if SequenceStatus says it is still
 * running, then calls EndSequence and raises StreamEnd on success. A failed halt raises a camera
 * error but does not stop EndSequence from being tried, so one Execute can raise two Error events.
 */
using BelleRo.DeviceWrapper;
using BelleRo.StatusOutput;
using BelleRo.Utilities.Image;

namespace BelleRo.Hardware
{
    internal class EndStream : DeviceQueueItem
    {
        private readonly ICameraDevice _camera;
        private readonly DeviceQueueCallbackMethod _callbackMethod;

        public EndStream(int operationID, ICameraDevice camera, DeviceQueueCallbackMethod callbackMethod) : base(operationID)
        {
            _camera = camera;
            _callbackMethod = callbackMethod;
        }

        public override void Execute()
        {
            int i = 0;
            if (_camera.SequenceStatus(ref i) && !_camera.HaltSequence())
            {
                RaiseCameraError(ID, "EndStream", _camera, _callbackMethod);
            }
            if(_camera.EndSequence())
            {
                RaiseDeviceQueueEvent(DeviceQueueMessage.StreamEnd, ID, null, _callbackMethod);
            }
            else
            {
                RaiseCameraError(ID, "EndStream", _camera, _callbackMethod);
            }
        }
    }
}
