namespace Gimli.Shared.Actors
{
    /// <summary>
    /// Where a service's actor system runs: its name, port and top-level routing actor.
    /// </summary>
    public class ServiceConfiguration
    {
        /// <param name="serviceName">Name of the service's actor system</param>
        /// <param name="servicePort">TCP port of the actor system</param>
        /// <param name="actorClass">Type name of the top-level routing actor, e.g. "Ns.RouterActor, Assembly"</param>
        /// <param name="skipActorSystemInit">True when the starter does not initialize this actor system itself</param>
        public ServiceConfiguration(string serviceName, ushort servicePort, string actorClass, bool skipActorSystemInit)
        {
            ServiceName = serviceName;
            ServicePort = servicePort;
            ActorClass = actorClass;
            SkipActorSystemInit = skipActorSystemInit;
        }

        public string ServiceName { get; }

        public ushort ServicePort { get; }

        public string ActorClass { get; }

        public bool SkipActorSystemInit { get; }

        /// <summary>
        /// The top-level actor's name under /user: the class name of ActorClass, without namespace
        /// and assembly.
        /// </summary>
        public string TopLevelRouter
        {
            get
            {
                var typeName = ActorClass.Split(',')[0].Trim();
                return typeName.Substring(typeName.LastIndexOf('.') + 1);
            }
        }
    }
}
