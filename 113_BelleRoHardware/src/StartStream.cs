/*
 * Starts a camera sequence and raises StreamAcquireStarted through the callback, or raises a
 * camera error when StartSequence fails.
 */
using BelleRo.DeviceWrapper;
using BelleRo.StatusOutput;

namespace BelleRo.Hardware
{
    internal class StartStream : DeviceQueueItem
    {
        private readonly ICameraDevice _camera;
        private readonly DeviceQueueCallbackMethod _callbackMethod;

        public StartStream(int operationID, ICameraDevice camera, DeviceQueueCallbackMethod callbackMethod) : base(operationID)
        {
            _camera = camera;
            _callbackMethod = callbackMethod;
        }

        public override void Execute()
        {
            bool started = _camera.StartSequence();
            if(!started)
            {
                RaiseCameraError(ID, "StreamStart", _camera, _callbackMethod);
                // Returning here keeps the started event from following the error.
                return;
            }

            RaiseDeviceQueueEvent(DeviceQueueMessage.StreamAcquireStarted, ID, null, _callbackMethod);
        }
    }
}
