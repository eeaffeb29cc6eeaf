/*
 * Stops the camera's live mode and then runs an optional follow-up action, which therefore only
 * runs after StopLive has returned.
 */
using System;
using BelleRo.DeviceWrapper;
using BelleRo.StatusOutput;

namespace BelleRo.Hardware
{
    internal class StopLiveItem : DeviceQueueItem
    {
        private readonly ICameraDevice _device;
        private readonly Action _action;

        public StopLiveItem(int operationID, ICameraDevice device, Action action) : base(operationID)
        {
            _device = device;
            _action = action;
        }

        public override void Execute()
        {
            _device.StopLive();
            
            if(_action != null)
            {
                _action();
            }
        }
    }
}
