/*
 * Switches the camera into live mode when executed; it raises no event, so completion is signalled
 * only by Execute returning.
 */
using BelleRo.DeviceWrapper;
using BelleRo.StatusOutput;

namespace BelleRo.Hardware
{
    internal class StartLiveItem : DeviceQueueItem
    {
        private readonly ICameraDevice _device;

        public StartLiveItem(int operationID, ICameraDevice device) : base(operationID)
        {
            _device = device;
        }

        public override void Execute()
        {
            _device.StartLive();
        }
    }
}
