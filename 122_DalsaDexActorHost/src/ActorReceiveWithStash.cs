/*
 * Actor base that implements IWithUnboundedStash, so Akka fills its Stash property with an
 * unbounded stash.
 */
namespace DalsaDex.ActorHost
{
    using global::Akka.Actor;

    using Common.Akka.Interfaces;

    public class ActorReceiveWithStash:ActorReceiveBase,IWithUnboundedStash
        {

        public IStash Stash { get; set; }

        public ActorReceiveWithStash(IActorService actorService):base(actorService)
        {
        }
    }
}
