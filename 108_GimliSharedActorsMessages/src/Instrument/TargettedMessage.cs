/*
 * Base for requests that name their recipient in the MessageTarget string.
 */
using System;

namespace Gimli.Shared.Actors.Messages.Instrument
{
    [Serializable]
    public class TargettedMessage
    {
        public string MessageTarget { get; set; }

        public TargettedMessage()
        {
        }
    }
}
