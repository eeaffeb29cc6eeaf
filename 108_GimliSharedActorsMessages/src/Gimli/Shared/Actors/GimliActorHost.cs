using System;
using Castle.Windsor;
using DalsaDex.ActorHost;
using DalsaDex.Common.Akka.Interfaces;
using Gimli.Shared.Actors.Messages;

namespace Gimli.Shared.Actors
{
    /// <summary>
    /// Hosts one service's actor system inside the process. Its config file holds the akka section
    /// (with the top-level router deployed by create-local), the app settings of the actor service
    /// and the "startups" section of the network's services, which is read into
    /// <see cref="RemoteActorConfiguration"/> here.
    /// </summary>
    public class GimliActorHost
    {
        private readonly Action<IWindsorContainer> _additionalInstall;
        private readonly string _configFile;

        /// <param name="additionalInstall">Registers the caller's own components in the container</param>
        /// <param name="configFile">Path of the service's config file</param>
        public GimliActorHost(Action<IWindsorContainer> additionalInstall, string configFile)
        {
            _additionalInstall = additionalInstall;
            _configFile = configFile;
            RemoteActorConfiguration.Instance.Read(configFile);
        }

        public IWindsorContainer Container { get; } = new WindsorContainer();

        /// <summary>
        /// Starts the actor system named by the configuration, which creates its top-level router;
        /// with initActorSystem the router is asked to run the system's start-up.
        /// </summary>
        public void Start(ServiceConfiguration serviceConfiguration, bool initActorSystem)
        {
            Container.Install(new WindsorInstaller(_additionalInstall, _configFile, serviceConfiguration.ServiceName));
            var router = Container.Resolve<IActorService>().Get(serviceConfiguration.TopLevelRouter);
            if (initActorSystem)
            {
                router.Tell(new InitRoutingActorMessage().CreateRequestMessage());
            }
        }
    }
}
