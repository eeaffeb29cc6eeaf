using System;

namespace DalsaDex.ActorHost.InternalMessages
{
    /// <summary>
    /// Makes an ActorReceiveBase actor stop itself.
    /// </summary>
    [Serializable]
    public class PoisonPillInternal
    {
    }
}
