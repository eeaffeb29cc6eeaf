/*
 * Runs the service's start and stop steps: Start builds a Windsor container from the app config
 * plus a WindsorInstaller carrying the optional extra registrations and the service name, then
 * resolves the logger and the actor service. Stop shuts that actor service down, so Start must
 * have run first.
 */
using System;
using Castle.Windsor;
using DalsaDex.Common.Akka.Interfaces;
using DalsaDex.Common.Helpers;
using DalsaDex.Common.Logger;
using DalsaDex.Common.Messages;
using Topshelf;

namespace DalsaDex.ActorHost
{
    class ActorHost
    {
        private IWindsorContainer container;
        private Action<IWindsorContainer> additionalInstall;
        private ILogService logger;
        IActorService actorService;
        private readonly string _serviceName;

        public ActorHost(string serviceName, Action<IWindsorContainer> additionalInstall = null)
        {
            this.additionalInstall = additionalInstall;
            this._serviceName = serviceName;
        }
        public void Start()
        {
            container = new WindsorContainer().Install(Castle.Windsor.Installer.Configuration.FromAppConfig(), new WindsorInstaller(additionalInstall, String.Empty, _serviceName));
            logger = container.Resolve<ILogService>();
            actorService = container.Resolve<IActorService>();
        }
        public void Stop()
        {
            actorService.ShutDown();
        }
    }
}
