using System;

namespace Gimli.Shared.Actors.Messages.Instrument
{
    /// <summary>
    /// Sent by the instrument when its onboard software takes control back from the event
    /// listener named by EventlistenerId.
    /// </summary>
    [Serializable]
    public class NotifyRetakeControl : EventlisternBaseMessage
    {
    }
}
