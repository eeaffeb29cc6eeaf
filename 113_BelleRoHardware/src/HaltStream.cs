/*
 * Halts a running camera sequence and raises StreamHalt on success or a camera error on failure.
 * When SequenceStatus reports no running sequence, nothing is called and no event is raised, so
 * the callback never fires in that case.
 */
using BelleRo.DeviceWrapper;
using BelleRo.StatusOutput;

namespace BelleRo.Hardware
{
    internal class HaltStream : DeviceQueueItem
    {
        private readonly ICameraDevice _camera;
        private readonly DeviceQueueCallbackMethod _callbackMethod;

        public HaltStream(int operationID, ICameraDevice camera, DeviceQueueCallbackMethod callbackMethod) : base(operationID)
        {
            _camera = camera;
            _callbackMethod = callbackMethod;
        }

        public override void Execute()
        {
            var frameIndex = 0;
            if (_camera.SequenceStatus(ref frameIndex))
            {
                if(_camera.HaltSequence())
                {
                    RaiseDeviceQueueEvent(DeviceQueueMessage.StreamHalt, ID, null, _callbackMethod);
                }
                else
                {
                    RaiseCameraError(ID, "HaltStream", _camera, _callbackMethod);            
                }
            }
        }
    }
}
