using System;

namespace Gimli.Shared.Actors.Messages.Instrument
{
    /// <summary>
    /// Data sent by the instrument to the event listener named by EventlistenerId; the payload of
    /// a command reply is its text.
    /// </summary>
    [Serializable]
    public class DataeventMessage : EventlisternBaseMessage
    {
        public object Payload { get; set; }
    }
}
