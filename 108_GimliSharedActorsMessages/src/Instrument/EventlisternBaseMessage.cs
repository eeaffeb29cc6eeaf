/*
 * Base message that gives derived messages an optional event listener id, which is null by
 * default.
 */
using System;

namespace Gimli.Shared.Actors.Messages.Instrument
{
    [Serializable]
    public class EventlisternBaseMessage
    {
        public string EventlistenerId { get; set; } = null;
    }
}
