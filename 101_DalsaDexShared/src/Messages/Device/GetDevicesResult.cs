/*
 * Serializable reply listing DeviceUIModel items.
 */
using System;
using System.Collections.Generic;
using DalsaDex.Shared.Models.Device;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class GetDevicesResult
    {
        /// <summary>
        /// Devices starts as an empty List, so it is non-null unless reassigned.
        /// </summary>
        public GetDevicesResult()
        {
            Devices = new List<DeviceUIModel>();
        }

        public ICollection<DeviceUIModel> Devices { get; set; }
    }
}
