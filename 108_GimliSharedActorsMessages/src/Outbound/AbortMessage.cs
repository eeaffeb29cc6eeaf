using System;
using Gimli.Shared.Actors.Messages.Instrument;

namespace Gimli.Shared.Actors.Messages.Outbound
{
    /// <summary>
    /// Asks the instrument to abort what the event listener's commands started; Identity is the
    /// sender's connection string.
    /// </summary>
    [Serializable]
    public class AbortMessage : EventlisternBaseMessage
    {
        public string Identity { get; set; }
    }
}
