/*
 * Serializable base holding an Endpoint string inherited by the device result messages derived
 * from it.
 */
using System;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class DeviceMessage
    {
        public string Endpoint { get; set; }
    }
}
