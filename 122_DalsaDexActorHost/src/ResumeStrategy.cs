/*
 * Supplies a new ResumeStrategyInstance each time Akka asks for a supervisor strategy.
 */
using Akka.Actor;

namespace DalsaDex.ActorHost
{
    class ResumeStrategy : SupervisorStrategyConfigurator
    {
        public override SupervisorStrategy Create()
        {
            return new ResumeStrategyInstance();
        }
    }
}
