using System;

namespace Gimli.JsonObjects
{
    /// <summary>
    /// State of the instrument; OutboundId names the remote client in control, if any.
    /// </summary>
    [Serializable]
    public class InstrumentState
    {
        public DeviceState State { get; set; }

        public string OutboundId { get; set; }
    }
}
