/*
 * Prepares the camera to acquire a sequence of a given number of frames, raising
 * StreamAcquireSetup on success or an Error event on failure.
 */
using BelleRo.DeviceWrapper;
using BelleRo.ErrorHandling;
using BelleRo.StatusOutput;

namespace BelleRo.Hardware
{
    internal class SetupStream : DeviceQueueItem
    {
        private readonly ICameraDevice _camera;
        private readonly int _frameCount;
        private readonly DeviceQueueCallbackMethod _callbackMethod;

        public SetupStream(int operationID, int frameCount, ICameraDevice camera, DeviceQueueCallbackMethod callback) : base(operationID)
        {
            _frameCount = frameCount;
            _camera = camera;
            _callbackMethod = callback;
        }

        public override void Execute()
        {
            // A zero or negative count is rejected without touching the camera, using a dedicated
            // message id instead of the camera's extended error.
            if (_frameCount <= 0)
            {
                RaiseDeviceQueueEvent(DeviceQueueMessage.Error, ID, ErrorHandlingMessageId.CameraStreamSetupInvalidFrameCount, _callbackMethod);
                return;
            }
            bool setupSucceeded = _camera.SetupSequence(_frameCount);
            if(!setupSucceeded)
            {
                // On this path the message id comes from the camera's ExtendedError parameter.
                RaiseCameraError(ID, "StreamSetup", _camera, _callbackMethod);
            }
            else
            {
                RaiseDeviceQueueEvent(DeviceQueueMessage.StreamAcquireSetup, ID, null, _callbackMethod);
            }
        }
    }
}
