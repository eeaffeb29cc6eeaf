/*
 * Device state for display: online, user, virtual, usability, free-space and service status, plus
 * identity strings and an Identification object.
 */
using Newtonsoft.Json;
using System;

namespace DalsaDex.Shared.Models.Device
{
    [Serializable]
    public class DeviceUIModel
    {
        #region Public methods
        public DeviceUIModel()
        {
            Virtual = false;
            // Usable and HasSpace start null, which is distinct from false, and Identification
            // starts with "N/A" in every field.
            Usable = null;
            HasSpace = null;
            Identification = new DeviceIdentification();
        }
        #endregion

        #region Properties
        public string Id { get; set; }
        public bool OnLine { get; set; }
        public bool UserDevice { get; set; }
        public bool Virtual { get; set; }
        public bool? Usable { get; set; }
        public bool? HasSpace { get; set; }
        public long StorageSize { get; set; }

        public string Name { get; set; }
        public string DeviceManufacturer { get; set; }
        public string DeviceName { get; set; }
        public string DeviceSerialNumber { get; set; }
        public string DeviceFirmwareVersion { get; set; }

        /// <summary>
        /// Status is a public field, not a property, and defaults to the enum's zero value.
        /// </summary>
        public ServiceStatusEnum Status;

        public DeviceIdentification Identification { get; set; }
        #endregion
    }
}
