/*
 * Persisted record of a device: id, name, address, configuration, identification, the last time it
 * was online, and the users attached to it.
 */
using System;
using System.Collections.Generic;

namespace DalsaDex.Shared.Models.Device
{
    [Serializable]
    public class StoredDeviceModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public DeviceConfiguration Configuration { get; set; }
        public DeviceIdentification Identification { get; set; }
        public DateTime LastOnlineDate { get; set; }
        public ICollection<string> Users { get; set; }
    }
}
