/*
 * Heartbeat message whose only data is the inherited event listener id.
 */
using System;

namespace Gimli.Shared.Actors.Messages.Instrument
{
    [Serializable]
    public class HeartbeatMessage : EventlisternBaseMessage
    {
    }
}
