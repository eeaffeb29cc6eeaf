/*
 * Reads the startups configuration section from a named config file next to the running
 * application. GetConfigByName joins the file name to the application base directory and opens
 * that file as an exe configuration. GetHandler then takes the startups section from it and yields
 * null when the section is missing or of another type.
 */
using System;
using System.Configuration;
using System.IO;

namespace Gimli.Shared.Actors.AppStarter
{
    public class StartupConfigurationHandler : ConfigurationSection
    {

        /// <summary>
        /// The empty name with IsDefaultCollection lets startup elements sit directly inside the
        /// section element, with no wrapping element.
        /// </summary>
        [ConfigurationProperty("", IsDefaultCollection = true, IsKey = false, IsRequired = true)]
        public StartupCollection Startups
        {
            get { return base[""] as StartupCollection; }
            set { base[""] = value; }
        }

        public static StartupConfigurationHandler GetHandler(string configName)
        {
            var config = GetConfigByName(configName);

            return config.GetSection("startups") as StartupConfigurationHandler;
        }

        public static Configuration GetConfigByName(string configName)
        {
            var directoryName = AppDomain.CurrentDomain.BaseDirectory;

            var fileName = Path.Combine(directoryName, configName);
            var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = fileName }; 
            return ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
        }
    }
}
