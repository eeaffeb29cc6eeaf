/*
 * Take-control message with an identity and a listener id, both of which stay null unless the
 * sender sets them.
 */
using System;

namespace Gimli.Shared.Actors.Messages.Outbound
{
    [Serializable]
    public class OutboundTakesControlMessage : ActiveMessageBase
    {
        public string Identity { get; set; } = null;
        public string  EventlistenerId { get; set; } = null;
    }
}
