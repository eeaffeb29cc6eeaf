/*
 * Request setting a preferred device id. A null or empty value throws ArgumentException, and the
 * id cannot change afterwards.
 */
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class ChangePreferredDevice
    {
        public ChangePreferredDevice(string device)
        {
            if (String.IsNullOrEmpty(device))
            {
                throw new ArgumentException("deviceId");
            }

            this.DeviceId = device;
        }

        public string DeviceId { get; }
    }
}
