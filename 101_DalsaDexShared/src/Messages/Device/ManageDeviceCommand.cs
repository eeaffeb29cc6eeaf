/*
 * Serializable request naming a device address, a command string and an untyped parameters object.
 */
using System;

namespace DalsaDex.Shared.Messages.Device
{
    [Serializable]
    public class ManageDeviceCommand
    {
        public string Address { get; set; }
        public string Command { get; set; }
        public object Parameters { get; set; }
    }
}
