/*
 * Serializable reply listing DeviceStorage items.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Device;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class GetDeviceStoragesResult
    {
        /// <summary>
        /// Storages starts as an empty List, so it is non-null unless reassigned.
        /// </summary>
        public GetDeviceStoragesResult()
        {
            Storages = new List<DeviceStorage>();
        }

        public ICollection<DeviceStorage> Storages { get; set; }
    }
}
