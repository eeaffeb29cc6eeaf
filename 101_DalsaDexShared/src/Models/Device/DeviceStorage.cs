/*
 * Describes one storage location on a device: id, path, free space, external and import flags,
 * validity, and the owning device's name and serial number.
 */
using System;

namespace DalsaDex.Shared.Models.Device
{
    [Serializable]
    public class DeviceStorage
    {
        #region Public Methods

        /// <summary>
        /// New storages start valid; the other flags start false.
        /// </summary>
        public DeviceStorage()
        {
            Valid = true;
        }

        /// <summary>
        /// Copies all eight properties, including Valid, so an invalid source yields an invalid
        /// copy.
        /// </summary>
        public DeviceStorage(DeviceStorage st)
        {
            Id = st.Id;
            Path = st.Path;
            FreeSpace = st.FreeSpace;
            External = st.External;
            Valid = st.Valid;
            ImportFromFolder = st.ImportFromFolder;
            DeviceName = st.DeviceName;
            DeviceSerialNumber = st.DeviceSerialNumber;
        }

        #endregion

        #region Properties
        public string Id { get; set; }
        public string Path { get; set; }
        public long FreeSpace { get; set; }
        public bool External { get; set; }
        public bool Valid { get; set; }
        public bool ImportFromFolder { get; set; }
        public string DeviceName { get; set; }
        public string DeviceSerialNumber { get; set; }

        #endregion Properties
    }
}
