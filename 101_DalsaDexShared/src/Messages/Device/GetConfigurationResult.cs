/*
 * Serializable reply derived from DeviceMessage, adding a requestor and a DeviceConfiguration to
 * the inherited Endpoint.
 */
using System;
using DalsaDex.Shared.Models.Device;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class GetConfigurationResult : DeviceMessage
    {
        /// <summary>
        /// Configuration starts as a new DeviceConfiguration, so it is non-null unless reassigned.
        /// </summary>
        public GetConfigurationResult()
        {
            this.Configuration = new DeviceConfiguration();
        }

        public string Requestor { get; set; }

        public DeviceConfiguration Configuration { get; set; }
    }
}
