using System;
using System.Collections.Generic;
using Gimli.Shared.Actors.AppStarter;

namespace Gimli.Shared.Actors
{
    /// <summary>
    /// Singleton holding the actor systems of the network that this process talks to, keyed by
    /// service. The entries come from the "startups" section of a service's config file, each keyed
    /// by its startup name, so that two keys may name the same actor system.
    /// </summary>
    public class RemoteActorConfiguration
    {
        private static RemoteActorConfiguration InnerInstance;

        public Dictionary<ActorServiceKey, ServiceConfiguration> ServiceConfigurations { get; } =
            new Dictionary<ActorServiceKey, ServiceConfiguration>();

        private RemoteActorConfiguration()
        {
        }

        public static RemoteActorConfiguration Instance
        {
            get { return InnerInstance ?? (InnerInstance = new RemoteActorConfiguration()); }
        }

        /// <summary>
        /// Adds the services of the config file's "startups" section; an entry whose name is no
        /// ActorServiceKey is skipped, and a key read again is replaced.
        /// </summary>
        /// <param name="configFile">Path of the config file, or its name in the application folder</param>
        public void Read(string configFile)
        {
            foreach (StartupElement config in StartupConfigurationHandler.GetHandler(configFile).Startups)
            {
                ActorServiceKey key;
                if (Enum.TryParse(config.Name, true, out key))
                {
                    ServiceConfigurations[key] = new ServiceConfiguration(config.ActorName, (ushort)config.ActorPort, config.ActorClass, !config.InitAS);
                }
            }
        }
    }
}
