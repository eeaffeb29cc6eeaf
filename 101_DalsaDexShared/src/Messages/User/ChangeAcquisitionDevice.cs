/*
 * Request to change the device of the acquisition identified by a token. Both values are validated
 * in the constructor and are read-only afterwards.
 */
using System;

namespace DalsaDex.Shared.Messages.User
{
    [Serializable]
    public sealed class ChangeAcquisitionDevice
    {
        public ChangeAcquisitionDevice(string tokenId, string device)
        {
            // A null or empty token or device throws ArgumentException, with the name passed as
            // its message.
            if (String.IsNullOrEmpty(tokenId))
            {
                throw new ArgumentException("tokenId");
            }

            if (String.IsNullOrEmpty(device))
            {
                throw new ArgumentException("device");
            }

            this.TokenId = tokenId;
            this.Device = device;
        }

        public string TokenId { get; }
        public string Device { get; }
    }
}
