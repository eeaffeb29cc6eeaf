using System;

namespace Gimli.Shared.Actors.Messages
{
    /// <summary>
    /// Base of messages that switch something on (Active true) or off.
    /// </summary>
    [Serializable]
    public class ActiveMessageBase
    {
        public bool Active { get; set; }
    }
}
