/*
 * Extends the outbound control message with a user name and a GxpMode flag.
 */
using System;

namespace Gimli.Shared.Actors.Messages.Outbound
{
    [Serializable]
    public class OutboundControlledAndMoreInfoMessage : OutboundControlledMessage
    {
        public string Username { get; set; }
        public bool GxpMode { get; set; }
    }
}
