using System;
using Akka.Actor;

namespace DalsaDex.ActorHost.InternalMessages
{
    /// <summary>
    /// Answer of the InfoActor to TryGetActor; ActorReceiveBase turns it into ActorWasFound.
    /// Actor is null when nothing answers at the path.
    /// </summary>
    [Serializable]
    public class ActorWasFoundInternal
    {
        public IActorRef Actor { get; set; }

        public string ActorPath { get; set; }
    }
}
