using System.Collections.Generic;

namespace Gimli.Shared.Actors.Actors
{
    /// <summary>
    /// The state of the local actor system, registered once in the host's container. Shutdown is
    /// allowed while no reason blocks it.
    /// </summary>
    public class ActorsystemOverallState : IActorsystemOverallState
    {
        public InitFinishedState InitState { get; set; }

        public InitLevel InitLevel { get; set; }

        public bool IsShutdownAllowed => ShutdownForbiddenReasons.Count == 0;

        public List<ReasonIdentifier> ShutdownForbiddenReasons { get; } = new List<ReasonIdentifier>();

        public ReasonIdentifier DisableShutdown(ShutdownForbiddenReason reason)
        {
            var identifier = new ReasonIdentifier { Reason = reason };
            ShutdownForbiddenReasons.Add(identifier);
            return identifier;
        }

        public bool WasRestarted { get; set; }

        public ActorServiceKey ServiceId { get; set; }
    }
}
