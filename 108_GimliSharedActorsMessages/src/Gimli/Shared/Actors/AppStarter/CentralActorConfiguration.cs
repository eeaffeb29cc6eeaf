/*
 * Builds, once per process, a table of actor service settings from the startups section of
 * Gimli.AppStarter.exe.config in the application base directory. The Instance getter creates the
 * object on first access and reuses it afterwards. The constructor adds one entry for each startup
 * element with StartWithActor set, keyed by ActorName parsed case-insensitively into
 * ActorServiceKey.
 */
using System;
using System.Collections.Generic;
using Castle.Core.Internal;


namespace Gimli.Shared.Actors.AppStarter
{
    public class CentralActorConfiguration
    {
        private static CentralActorConfiguration InnerInstance;

        public Dictionary<ActorServiceKey, ServiceConfiguration> ServiceConfigurations { get; } =
            new Dictionary<ActorServiceKey, ServiceConfiguration>();

        private CentralActorConfiguration()
        {

            // A missing section or an empty collection returns early and leaves the table empty
            // instead of throwing.
            if ((StartupConfigurationHandler.GetHandler("Gimli.AppStarter.exe.config") == null)
                || (StartupConfigurationHandler.GetHandler("Gimli.AppStarter.exe.config").Startups.Count == 0))
            {
                // no startup element or test
                return;
            }

            foreach (StartupElement config in StartupConfigurationHandler.GetHandler("Gimli.AppStarter.exe.config").Startups)
            {
                if (config.StartWithActor)
                {
                    ActorServiceKey key;
                    Enum.TryParse<ActorServiceKey>(config.ActorName, true, out key);

                    // Assigning by key means that a later element with the same parsed key
                    // replaces an earlier one. ActorPort is narrowed to ushort, and the InitAS
                    // flag is passed inverted.
                    ServiceConfigurations[key] = new ServiceConfiguration(config.ActorName, (ushort)config.ActorPort, config.ActorClass, !config.InitAS);
                }
                    
            }


        }

        public static CentralActorConfiguration Instance
        {
            get { return InnerInstance ?? (InnerInstance = new CentralActorConfiguration()); }
        }
    }
}
