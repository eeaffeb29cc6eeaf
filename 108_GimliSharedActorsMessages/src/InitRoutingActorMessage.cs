/*
 * Empty message that carries no data; receivers act on its type alone.
 */
using System;

namespace Gimli.Shared.Actors.Messages
{
    [Serializable]
    public class InitRoutingActorMessage
    {
    }
}
