/*
 * Starts an asynchronous snap on the camera, first copying current device parameter values into
 * the snap metadata when both dictionaries are supplied.
 */
using System.Collections.Generic;
using BelleRo.DeviceWrapper;
using BelleRo.StatusOutput;

namespace BelleRo.Hardware
{
    internal class ExposeItem : DeviceQueueItem
    {
        private readonly ICameraDevice _camera;
        private readonly Dictionary<string, object> _metadata;
        private readonly Dictionary<IDeviceParameter, string> _deviceParameters;

        public ExposeItem(int operationID, ICameraDevice camera, Dictionary<string, object> metadata, Dictionary<IDeviceParameter, string> deviceParameters) : base (operationID)
        {
            _camera = camera;
            _deviceParameters = deviceParameters;
            _metadata = metadata;
        }

        public override void Execute()
        {
            s_log.LogAtLevel(LogLevel.Debug, "Timing: Executing ExposeItem");
            if (_metadata != null && _deviceParameters != null)  //for an acquisition (not a snap) we don't need to do this
            {
                foreach (var parameter in _deviceParameters)
                {
                    // Each parameter's current value is stored under its mapped key; the indexer
                    // overwrites an existing key instead of throwing.
                    _metadata[parameter.Value] = parameter.Key.GetValueAsObject();
                }
            }
            // BeginExpose is raised before the snap is attempted, so on failure listeners see
            // BeginExpose followed by Error.
            RaiseDeviceQueueEvent(DeviceQueueMessage.BeginExpose, ID, null, null);
            bool snapStarted = _camera.StartAsyncSnap(0);
            if(!snapStarted)
            {
                // No callback is passed, so the error reaches only the queue's event sink.
                RaiseCameraError(ID, "ExposeItem", _camera);
            }
        }
    }
}
