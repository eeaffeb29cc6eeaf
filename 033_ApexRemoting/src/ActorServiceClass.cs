/*
 * Holds the IActorService passed to the constructor and hands it back unchanged through a
 * read-only property.
 */
using DalsaDex.Common.Akka.Interfaces;

namespace Apex.Remoting
{
    public class ActorServiceClass
    {
        public ActorServiceClass(IActorService actorService)
        {
            ActorService = actorService;
        }

        public IActorService ActorService { get; }
    }
}
