// Stands in for Akka.DI.CastleWindsor (not served): actors are resolved from the Castle Windsor
// container and released to it when they stop.
using System;
using Akka.Actor;
using Akka.DI.Core;
using Castle.Windsor;

namespace Akka.DI.CastleWindsor
{
    public class WindsorDependencyResolver : IDependencyResolver
    {
        private readonly IWindsorContainer _container;

        public WindsorDependencyResolver(IWindsorContainer container, ActorSystem system)
        {
            _container = container;
            system.AddDependencyResolver(this);
        }

        public Func<ActorBase> CreateActorFactory(Type actorType)
        {
            return () => (ActorBase)_container.Resolve(actorType);
        }

        public void Release(ActorBase actor)
        {
            _container.Release(actor);
        }
    }
}
