/*
 * Message that pairs a ReadControlCommand with the DocumentReadInfo it applies to.
 */
using System;
using Gimli.JsonObjects.Outbound;

namespace Gimli.Shared.Actors.Messages.Outbound
{
    [Serializable]
    public class OutboundReadControlMessage
    {
        public ReadControlCommand Command { get; set; }
        public DocumentReadInfo ReadInfo { get; set; }
    }
    
    
}
