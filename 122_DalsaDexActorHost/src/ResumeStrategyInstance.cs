using Akka.Actor;

namespace DalsaDex.ActorHost
{
    /// <summary>
    /// One-for-one strategy that resumes a failed child on every exception.
    /// </summary>
    class ResumeStrategyInstance : OneForOneStrategy
    {
        public ResumeStrategyInstance() : base(Akka.Actor.Decider.From(Directive.Resume))
        {
        }
    }
}
