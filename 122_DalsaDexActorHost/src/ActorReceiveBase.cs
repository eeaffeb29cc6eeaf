/*
 * A base Akka receive actor that wraps its sender, parent and self in ActorRef handles and keeps a
 * registry of named children grouped by actor type. GetChild creates children through dependency
 * injection and caches them; StopChild, TellChilds and CountChild then work only on that cache.
 * Stopping is cooperative: a PoisonPillInternal makes the actor pass the pill to its children,
 * watch them, and stop itself only after the last Terminated arrives. Child failures are resumed,
 * and scheduling helpers send delayed messages back to the actor itself.
 */
namespace DalsaDex.ActorHost
{
    using System;

    using Akka.Actor;
    using Akka.Configuration;
    using Akka.DI.CastleWindsor;
    using Akka.DI.Core;
    using Akka.Event;

   
    using Common.Actor.Messages;
    using Common.Akka.Interfaces;

    using DalsaDex.ActorHost.InternalMessages;

    using System.Collections.Generic;
    using System.Linq;

    public class ActorReceiveBase : ReceiveActor
    {

        #region props

        protected ILoggingAdapter Log { get; private set; }

        protected IActorService ActorService { get; private set; }

        /// <summary>
        /// Builds a new wrapper on each read because Sender changes with every message, so it is
        /// only meaningful while a message is being handled.
        /// </summary>
        protected IActor SenderRef
        {
            get
            {
                return new ActorRef(Sender);
            }
        }

        protected IActor ParentRef { get; private set; }

        protected IActor SelfRef { get; private set; }

        /// <summary>
        /// Created lazily by GetChild and keyed first by actor type, then by the caller's name.
        /// Entries are removed only by StopChild.
        /// </summary>
        private Dictionary<Type, Dictionary<string, IActor>> _childActors;

        /// <summary>
        /// Set by StopSelf; OnTerminated then stops this actor once no children are left.
        /// </summary>
        private bool _stopping;

        #endregion

        #region constructors

        public ActorReceiveBase(IActorService actorService)
            : base()
        {
            Log = Context.GetLogger();

            ActorService = actorService;
            ParentRef = new ActorRef(Context.Parent);
            SelfRef = new ActorRef(this.Self);

            // These handlers are registered in the base constructor, before any subclass registers
            // its own.
            Receive<ActorWasFoundInternal>(msg => OnActorWasFoundInternal(msg));
            Receive<Terminated>(msg => OnTerminated(msg));
            Receive<PoisonPillInternal>(msg => StopSelf());
        }

        #endregion

        #region general body functions

        protected void Watch(ActorRef actor)
        {
            Context.Watch(actor.Self);
        }

        protected void Unwatch(ActorRef actor)
        {
            Context.Unwatch(actor.Self);
        }

        #endregion

        #region child management

        private void OnTerminated(Terminated msg)
        {
            var terminatedMsg = msg;

            if (terminatedMsg != null)
            {
                SelfRef.Tell(new ActorTerminatedInternal
                {
                    AddressTerminated = terminatedMsg.AddressTerminated,
                    ExistenceConfirmed = terminatedMsg.ExistenceConfirmed,
                    ActorRef = new ActorRef(terminatedMsg.ActorRef),
                    ParentPath = terminatedMsg.ActorRef.Path.Parent.ToString(),
                });
            }

            // Completes a pending StopSelf when the last watched child has gone.
            if (_stopping && !Context.GetChildren().Any())
            {
                Context.Stop(this.Self);
            }
        }

        protected void OnActorWasFoundInternal(ActorWasFoundInternal msg)
        {
            this.SelfRef.Tell(new ActorWasFound
                                  {
                                       Actor = new ActorRef(msg.Actor),
                                       ActorPath = msg.ActorPath
                                  });
        }

        protected IActor GetChild<TActor>(string name, bool createIfMissing = true, object createMessage = null,
            bool forward = false, bool useOnes = false) where TActor : class
        {

            IActor actor;

            // With useOnes the cache is neither read nor written, so every call creates a fresh,
            // unnamed-by-cache child.
            if (!useOnes)
            {
                if (_childActors == null)
                {
                    _childActors = new Dictionary<Type, Dictionary<string, IActor>>();
                }

                if (!_childActors.ContainsKey(typeof(TActor)))
                {
                    _childActors[typeof(TActor)] = new Dictionary<string, IActor>();
                }

                if (_childActors[typeof(TActor)].TryGetValue(name, out actor))
                {
                    return actor;
                }
            }

            if (!createIfMissing)
            {
                return null;
            }

            // The type is registered with the service before DI builds its Props. The actor is
            // named after name only when name parses as a Guid; a name such as "orders" gets a
            // random Guid as its actor name but is still cached under "orders".
            ActorService.Register<TActor>();
            var actorRef = Context.ActorOf(Context.DI().Props(typeof(TActor)), Guid.TryParse(name, out var g) ? name : Guid.NewGuid().ToString());

            if (actorRef == null)
            {
                return null;
            }

            actor = new ActorRef(actorRef);

            if (!useOnes)
            {
                _childActors[typeof(TActor)][name] = actor;
            }

            // The create message is sent only for a newly created child, never for a cached one;
            // forward keeps the original sender.
            if (createMessage != null)
            {
                if (forward)
                {
                    actor.Forward(createMessage);
                }
                else
                {
                    actor.Tell(createMessage);
                }
            }

            return actor;
        }

        protected bool StopChild<TActor>(string name)
        {
            if (_childActors == null || !_childActors.ContainsKey(typeof(TActor)))
            {
                return false;
            }

            IActor actor;

            if (!_childActors[typeof(TActor)].TryGetValue(name, out actor))
            {
                return false;
            }

            // The entry is dropped before the pill is sent. The pill queues behind earlier
            // messages, so the child handles those first and then runs StopSelf.
            _childActors[typeof(TActor)].Remove(name);
            actor.Tell(new PoisonPillInternal());

            return true;
        }

        /// <summary>
        /// The children get the pill behind the messages already sent to them, and this actor
        /// stops once the last of them has stopped, so no message queued in the subtree is lost.
        /// </summary>
        protected void StopSelf()
        {
            // The flag is set before any pill goes out, so each Terminated that follows checks
            // whether this actor may stop.
            _stopping = true;
            foreach (var child in Context.GetChildren())
            {
                // Watching makes sure a Terminated arrives for every child, including children not
                // created through GetChild.
                Context.Watch(child);
                child.Tell(new PoisonPillInternal());
            }

            // Without children no Terminated will come, so the actor stops at once.
            if (!Context.GetChildren().Any())
            {
                Context.Stop(this.Self);
            }
        }

        protected void TellChilds<TActor>(object message, bool forward = false)
        {
            if (_childActors == null || !_childActors.ContainsKey(typeof(TActor)))
            {
                return;
            }

            // Sends to every cached child of the type; ToList iterates over a copy of the entries.
            _childActors[typeof(TActor)].ToList().ForEach(
                p =>
                    {
                        if (forward)
                        {
                            p.Value.Forward(message);
                        }
                        else
                        {
                            p.Value.Tell(message);
                        }
                    });
        }

        protected void TellChild<TActor>(object message, bool forward = false)
        {
            // Sends to all cached children of the type, not to just one.
            TellChilds<TActor>(message, forward);
        }

        protected int CountChild<TActor>()
        {
            if (_childActors == null || !_childActors.ContainsKey(typeof(TActor)))
            {
                return 0;
            }

            // Counts cache entries, not live children.
            return _childActors[typeof(TActor)].Count;
        }

        #endregion

        #region basic supervisor strategy

        protected override SupervisorStrategy SupervisorStrategy()
        {
            // Any exception in a child resumes that child alone, keeping its state and its
            // mailbox.
            return new OneForOneStrategy(
                Decider.From(
                    x =>
                    {
                        return Directive.Resume;
                    }));
        }

        #endregion

        #region receive handling

        protected void ReceiveTimeout(Action<Akka.Actor.ReceiveTimeout> handler)
        {
            // Akka delivers ReceiveTimeout only after a timeout has been set through the context.
            Receive(handler);
        }

        #endregion

        #region scheduling

        protected void ScheduleTellOnce(TimeSpan delay, object message)
        {
            var scheduler = Context.System.Scheduler;
            if (scheduler != null)
            {
                // Self is both target and sender; if there is no scheduler, nothing is sent.
                scheduler.ScheduleTellOnce(delay, Self, message, Self);
            }

        }

        protected ICancelable ScheduleTellRepeatedly(TimeSpan delay, TimeSpan interval, object message)
        {
            var scheduler = Context.System.Scheduler;

            if (scheduler != null)
            {
                // The returned token cancels the repetition; null means no scheduler and nothing
                // was scheduled.
                var cancelable = new Cancelable(scheduler);

                scheduler.ScheduleTellRepeatedly(delay, interval, Self, message, Self, cancelable);
                return cancelable;
            }

            return null;
        }

        #endregion

    }
}
