/*
 * Serializable request carrying the acquisition token id.
 */
using System;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class GetDevices
    {
        public string AcquisitionTokenId { get; set; }
    }
}
