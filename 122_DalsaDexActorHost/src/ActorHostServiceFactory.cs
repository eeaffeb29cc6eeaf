/*
 * Wraps Topshelf so a program can run an ActorHost as a service under the local system account,
 * with the given names and description.
 */
using System;
using Castle.Windsor;
using DalsaDex.Common.Helpers;
using DalsaDex.Common.Logger;
using DalsaDex.Common.Messages;
using Topshelf;

namespace DalsaDex.ActorHost
{
    public class ActorHostServiceFactory
    {
        public static void Run(string serviceName, string instanceName, string serviceDisplayName, string serviceDescription,
                        Action<IWindsorContainer> additionalInstall = null)
        {
            HostFactory.Run(x =>
            {
                x.Service<ActorHost>(s =>
                {
                    // The host is built from the name Topshelf reports in its settings, not from
                    // the serviceName argument, and it receives the optional extra container
                    // registrations.
                    s.ConstructUsing(settings => new ActorHost(settings.ServiceName, additionalInstall));
                    s.WhenStarted(tc => tc.Start());
                    s.WhenStopped(tc => tc.Stop());
                });
                x.RunAsLocalSystem();
                x.SetDescription(serviceDescription);
                x.SetDisplayName(serviceDisplayName);
                x.SetServiceName(serviceName);
                x.SetInstanceName(instanceName);
            });
        }

    }
}
