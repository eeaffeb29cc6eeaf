/*
 * Device firmware version, manufacturer, name and serial number, each defaulting to "N/A" so an
 * unidentified device still shows a non-null value.
 */
using System;

namespace DalsaDex.Shared.Models.Device
{
    [Serializable]
    public class DeviceIdentification
    {
        public DeviceIdentification()
        {
            DeviceFirmwareVersion = "N/A";
            DeviceManufacturer = "N/A";
            DeviceName = "N/A";
            DeviceSerialNumber = "N/A";
        }

        public string DeviceFirmwareVersion { get; set; }
        public string DeviceManufacturer { get; set; }
        public string DeviceName { get; set; }
        public string DeviceSerialNumber { get; set; }
    }
}
