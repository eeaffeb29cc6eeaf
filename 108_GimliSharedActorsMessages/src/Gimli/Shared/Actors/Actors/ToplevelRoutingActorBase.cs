using Akka.Actor;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages;
using DalsaDex.Common.Messages.Errors;
using Gimli.Shared.Actors.Messages;

namespace Gimli.Shared.Actors.Actors
{
    /// <summary>
    /// Base of the actor at the top of a service's actor system, the one other systems address
    /// (see <see cref="ServiceConfiguration.TopLevelRouter"/>). It passes the init request on to the
    /// system-init actor of the derived router, and tells an asker whether the service has
    /// finished its start-up.
    /// </summary>
    public abstract class ToplevelRoutingActorBase : RemoteRegistrationActor
    {
        protected ToplevelRoutingActorBase(IActorService actorService, IActorsystemOverallState systemState) : base(actorService, systemState)
        {
            Receive<RequestMessage<InitRoutingActorMessage>>(message =>
            {
                GetSysInitActor().Forward(message);
            });
            Receive<RequestMessage<IsServiceInitializedMessage>>(message =>
            {
                Sender.Tell(SystemState.InitState == InitFinishedState.FinishedWithSuccess
                    ? new GimliResponse()
                    : new GimliResponse(new ErrorInfo { Message = string.Format("{0} is {1}.", SystemState.ServiceId, SystemState.InitState) }, ResultStatusEnum.NotOk, Log));
            });
        }

        /// <summary>
        /// The actor that runs this system's start-up.
        /// </summary>
        protected abstract IActor GetSysInitActor();
    }
}
