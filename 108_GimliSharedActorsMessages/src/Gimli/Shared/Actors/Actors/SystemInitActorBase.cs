using Akka.Actor;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Errors;
using Gimli.Shared.Actors.Messages;

namespace Gimli.Shared.Actors.Actors
{
    /// <summary>
    /// Runs the start-up of an actor system when its top-level router passes on the init request:
    /// the system's own first level, then its proxies. The system state follows each step and ends
    /// FinishedWithSuccess, or FinishedWithError at the first step that fails; the asker gets an
    /// Ok or NotOk response.
    /// </summary>
    public abstract class SystemInitActorBase : GimliActorBase
    {
        protected SystemInitActorBase(IActorService actorService, IActorsystemOverallState systemState) : base(actorService, systemState)
        {
            Receive<RequestMessage<InitRoutingActorMessage>>(message =>
            {
                SystemState.InitState = InitFinishedState.Initializing;
                SystemState.InitLevel = InitLevel.L0_Starting;
                var success = L1_StandardImplementation(SystemState);
                if (success)
                {
                    SystemState.InitLevel = InitLevel.L1_SystemStarted;
                    success = InitProxies(ActorService);
                }
                if (success)
                {
                    SystemState.InitLevel = InitLevel.L2_ProxysLive;
                }
                SystemState.InitState = success ? InitFinishedState.FinishedWithSuccess : InitFinishedState.FinishedWithError;
                Sender.Tell(success
                    ? new GimliResponse()
                    : new GimliResponse(new ErrorInfo { Message = string.Format("Init of {0} stopped at {1}.", SystemState.ServiceId, SystemState.InitLevel) }, ResultStatusEnum.NotOk, Log));
            });
        }

        /// <summary>
        /// The system's first init level; false stops the start-up.
        /// </summary>
        protected abstract bool L1_StandardImplementation(IActorsystemOverallState systemState);

        /// <summary>
        /// Makes the proxies of the remote services; false stops the start-up.
        /// </summary>
        protected abstract bool InitProxies(IActorService actorService);
    }
}
