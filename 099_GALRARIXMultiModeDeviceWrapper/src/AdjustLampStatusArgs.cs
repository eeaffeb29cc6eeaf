using System;

namespace GALRARIX.MultiModeDeviceWrapper
{
    // This class is used to captured lamp adjustment progress
    public sealed class AdjustLampStatusArgs : EventArgs
    {
        public AdjustLampStatusArgs(string status)
        {
            // Status is passed through from the device unchanged and may be null.
            Status = status;
        }

        public string Status { get; private set; }
    }
}
