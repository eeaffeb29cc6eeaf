/*
 * Serializable request holding the address string to connect to.
 */
using System;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class Connect
    {

        public string Address { get; set; }
    }
}
