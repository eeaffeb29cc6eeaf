// Stands in for Akka.DI.Core (the older Akka.NET dependency-injection extension, not served):
// system.DI()/Context.DI().Props(type) give Props whose actors come from the resolver that was
// added to the actor system with AddDependencyResolver; the actors themselves run on real Akka.
using System;
using Akka.Actor;

namespace Akka.DI.Core
{
    /// <summary>Creates actors of a type and releases them when they stop.</summary>
    public interface IDependencyResolver
    {
        Func<ActorBase> CreateActorFactory(Type actorType);

        void Release(ActorBase actor);
    }

    /// <summary>Holds the resolver of one actor system.</summary>
    public class DIExt : IExtension
    {
        public IDependencyResolver Resolver { get; private set; }

        public void Initialize(IDependencyResolver resolver)
        {
            Resolver = resolver;
        }

        public Props Props(Type actorType)
        {
            return Akka.Actor.Props.CreateBy(new DIActorProducer(Resolver, actorType));
        }
    }

    public class DIExtension : ExtensionIdProvider<DIExt>
    {
        public static readonly DIExtension DIExtensionProvider = new DIExtension();

        public override DIExt CreateExtension(ExtendedActorSystem system)
        {
            return new DIExt();
        }
    }

    /// <summary>Produces each actor instance through the resolver.</summary>
    public class DIActorProducer : IIndirectActorProducer
    {
        private readonly IDependencyResolver _resolver;
        private readonly Func<ActorBase> _factory;

        public DIActorProducer(IDependencyResolver resolver, Type actorType)
        {
            _resolver = resolver;
            ActorType = actorType;
            _factory = resolver.CreateActorFactory(actorType);
        }

        public Type ActorType { get; }

        public ActorBase Produce()
        {
            return _factory();
        }

        public void Release(ActorBase actor)
        {
            _resolver.Release(actor);
        }
    }

    public class DIActorSystemAdapter
    {
        private readonly ActorSystem _system;

        public DIActorSystemAdapter(ActorSystem system)
        {
            _system = system;
        }

        public Props Props(Type actorType)
        {
            return DIExtension.DIExtensionProvider.Get(_system).Props(actorType);
        }
    }

    public class DIActorContextAdapter
    {
        private readonly IActorContext _context;

        public DIActorContextAdapter(IActorContext context)
        {
            _context = context;
        }

        public Props Props(Type actorType)
        {
            return DIExtension.DIExtensionProvider.Get(_context.System).Props(actorType);
        }
    }

    public static class Extensions
    {
        public static void AddDependencyResolver(this ActorSystem system, IDependencyResolver resolver)
        {
            system.RegisterExtension(DIExtension.DIExtensionProvider);
            DIExtension.DIExtensionProvider.Get(system).Initialize(resolver);
        }

        public static DIActorSystemAdapter DI(this ActorSystem system)
        {
            return new DIActorSystemAdapter(system);
        }

        public static DIActorContextAdapter DI(this IActorContext context)
        {
            return new DIActorContextAdapter(context);
        }
    }
}
