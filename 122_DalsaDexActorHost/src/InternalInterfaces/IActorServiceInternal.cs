using Akka.Actor;

namespace DalsaDex.ActorHost.InternalInterfaces
{
    /// <summary>
    /// The part of ActorService that only the host's own actors use.
    /// </summary>
    public interface IActorServiceInternal
    {
        /// <summary>
        /// Resolves the actor named after the type on the actor system at path; null if none answers.
        /// </summary>
        IActorRef Get<TActor>(string path);

        /// <summary>
        /// Forgets the cached actors whose path contains fullPath.
        /// </summary>
        void RemoveActorsFromDictionaryByPath(string fullPath);

        /// <summary>
        /// Marks the remote path as reachable again.
        /// </summary>
        void RestoreActorByPath(string fullPath);
    }
}
