/*
 * Outbound command message that carries an identity, a command type and command parameters as
 * strings, plus the inherited listener id.
 */
using System;
using Gimli.Shared.Actors.Messages.Instrument;

namespace Gimli.Shared.Actors.Messages.Outbound
{
    [Serializable]
    public class OutboundCommandMessage : EventlisternBaseMessage
    {
        public string Identity { get; set; }
        public string CommandType { get; set; }
        public string CommandParameters { get; set; }
    }
}
