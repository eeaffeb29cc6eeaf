/*
 * Reports the outbound control state together with the client's IP address and host name, on top
 * of the inherited listener id.
 */
using System;
using Gimli.Shared.Actors.Messages.Instrument;

namespace Gimli.Shared.Actors.Messages.Outbound
{
    [Serializable]
    public class OutboundControlledMessage : EventlisternBaseMessage
    {
        public bool IsOutboundControlled { get; set; }
        public string IpAddressOfClient { get; set; }
        public string ClientHostname { get; set; }
    }
}
