/*
 * Serializable reply adding nothing to the inherited Endpoint.
 */
using System;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class ManageDeviceResult : DeviceMessage
    {
        public ManageDeviceResult() { }
    }
}
