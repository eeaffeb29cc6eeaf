/*
 * Response that returns the device identity as a plain string.
 */
using System;

namespace Gimli.Shared.Actors.Messages.Instrument
{
    [Serializable]
    public class GetDeviceIdResponseMessage : GimliResponse
    {
        public string Identity { get; set; }
    }
}
