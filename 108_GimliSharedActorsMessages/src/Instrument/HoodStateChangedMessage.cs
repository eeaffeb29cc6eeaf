/*
 * Notification that the hood changed state, with a flag for whether it is open.
 */
using System;

namespace Gimli.Shared.Actors.Messages.Instrument
{
    [Serializable]
    public class HoodStateChangedMessage
    {
        public bool IsOpen { get; set; }
    }
}
