/*
 * Shutdown request of a given type; a reply is expected unless WantsAnswer is set to false.
 */
using System;

namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class ShutdownMessage
    {
        public ShutdownMessageType Type { get; set; }
        public bool WantsAnswer { get; set; } = true;
    }
}
