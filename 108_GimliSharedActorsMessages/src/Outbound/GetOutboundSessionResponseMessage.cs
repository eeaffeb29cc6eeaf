/*
 * Response that returns an OutboundSession value to the requester.
 */
using System;
using Gimli.JsonObjects.Outbound;

namespace Gimli.Shared.Actors.Messages.Outbound
{
    [Serializable]
    public class GetOutboundSessionResponseMessage : GimliResponse
    {
        public OutboundSession Session { get; set; }
    }
}
