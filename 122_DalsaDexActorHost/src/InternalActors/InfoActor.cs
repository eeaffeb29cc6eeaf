using Akka.Actor;
using Akka.Remote;
using DalsaDex.ActorHost.InternalInterfaces;
using DalsaDex.ActorHost.InternalMessages;
using DalsaDex.Common.Actor.Messages;

namespace DalsaDex.ActorHost.InternalActors
{
    /// <summary>
    /// Looks up actors by path for other actors (TryGetActor, answered with ActorWasFoundInternal)
    /// and keeps the actor service's cache in step with remote systems going away and coming back.
    /// </summary>
    public class InfoActor : ReceiveActor
    {
        private readonly IActorServiceInternal _actorService;

        public InfoActor(IActorServiceInternal actorService)
        {
            _actorService = actorService;

            Receive<TryGetActor>(msg =>
            {
                var sender = Sender;
                Context.ActorSelection(msg.ActorPath).Ask<ActorIdentity>(new Identify(msg.ActorPath))
                    .PipeTo(sender, Self, identity => new ActorWasFoundInternal { Actor = identity.Subject, ActorPath = msg.ActorPath });
            });
            Receive<DisassociatedEvent>(msg => _actorService.RemoveActorsFromDictionaryByPath(msg.RemoteAddress.ToString()));
            Receive<AssociatedEvent>(msg => _actorService.RestoreActorByPath(msg.RemoteAddress.ToString()));
        }

        protected override void PreStart()
        {
            Context.System.EventStream.Subscribe(Self, typeof(DisassociatedEvent));
            Context.System.EventStream.Subscribe(Self, typeof(AssociatedEvent));
        }

        protected override void PostStop()
        {
            Context.System.EventStream.Unsubscribe(Self);
        }
    }
}
