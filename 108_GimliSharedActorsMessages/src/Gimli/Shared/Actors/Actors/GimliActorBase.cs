using System;
using DalsaDex.ActorHost;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Messages.Errors;

namespace Gimli.Shared.Actors.Actors
{
    /// <summary>
    /// Base of the Gimli actors: the host's actor base with the state of the local actor system.
    /// </summary>
    public class GimliActorBase : ActorReceiveBase
    {
        protected IActorsystemOverallState SystemState { get; private set; }

        public GimliActorBase(IActorService actorService, IActorsystemOverallState systemState) : base(actorService)
        {
            SystemState = systemState;
        }

        /// <summary>
        /// Runs the function on the message and returns its response; an exception it throws
        /// becomes a NotOk response carrying the exception.
        /// </summary>
        protected GimliResponse GetGuaranteedAnswer<T>(Func<T, GimliResponse> answer, T message)
        {
            try
            {
                return answer(message);
            }
            catch (Exception e)
            {
                return new GimliResponse(new ErrorInfo { Message = e.Message, Details = e.ToString() }, ResultStatusEnum.NotOk, Log);
            }
        }
    }
}
