using System;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Logger;

namespace DalsaDex.ActorHost
{
    /// <summary>
    /// Registers the host's services: the caller's own components first, then the log service and
    /// the actor service (one each), which configures and starts the actor system when first resolved.
    /// </summary>
    public class WindsorInstaller : IWindsorInstaller
    {
        private readonly Action<IWindsorContainer> _additionalInstall;
        private readonly string _actorServiceConfigFileName;
        private readonly string _serviceName;

        public WindsorInstaller(Action<IWindsorContainer> additionalInstall, string actorServiceConfigFileName, string serviceName)
        {
            _additionalInstall = additionalInstall;
            _actorServiceConfigFileName = actorServiceConfigFileName;
            _serviceName = serviceName;
        }

        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            _additionalInstall?.Invoke(container);

            container.Register(
                Component.For<ILogService>().UsingFactoryMethod(() => new LogService(_serviceName)).LifestyleSingleton(),
                Component.For<IActorService>().UsingFactoryMethod(() => new ActorService(container, _actorServiceConfigFileName, _serviceName)).LifestyleSingleton());
        }
    }
}
