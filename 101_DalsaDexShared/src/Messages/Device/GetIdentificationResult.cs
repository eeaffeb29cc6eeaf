/*
 * Serializable reply derived from DeviceMessage, adding a requestor and a DeviceIdentification to
 * the inherited Endpoint.
 */
using System;
using DalsaDex.Shared.Models.Device;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class GetIdentificationResult : DeviceMessage
    {
        /// <summary>
        /// Identification starts as a new DeviceIdentification, so it is non-null unless
        /// reassigned.
        /// </summary>
        public GetIdentificationResult()
        {
            this.Identification = new DeviceIdentification();
        }

        public string Requestor { get; set; }

        public DeviceIdentification Identification { get; set; }
    }
}
