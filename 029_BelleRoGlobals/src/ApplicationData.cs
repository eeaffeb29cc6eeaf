/*
 * Keeps the application's display name, license element name and configuration folder names in
 * static fields that start with built-in defaults, so every getter works before Initialize runs.
 * Initialize checks all four arguments before changing anything and throws ArgumentException
 * naming the first null, empty or whitespace-only one; otherwise it replaces all four. The two
 * folder properties rebuild their path on each read. Each combines a per-user or all-users
 * application data root with the current configuration folder name, so reads after a later
 * Initialize follow the new name.
 */
using System;
using System.IO;

namespace BelleRo.Globals
{
    public static class ApplicationData
    {
        private static string s_applicationName = "BelleRo® NX";
        private static string s_configurationFolderName = "BelleRo NX";
        /// <summary>
        /// Field initializers run in textual order, so this copies the configuration folder
        /// default; placed above that field it would copy null.
        /// </summary>
        private static string s_licenseConfigurationFolderName = s_configurationFolderName;
        private static string s_licenseElementName = "BelleRo® NX Software";

        #region Public Methods

        /// <summary>
        /// Repeated calls are allowed and the last successful one wins, but a caller that stored a
        /// path read before the call keeps the old string.
        /// </summary>
        public static void Initialize(string applicationName, string configurationFolderName, string licenseConfigurationFolderName, string licenseElementName)
        {
            if (String.IsNullOrWhiteSpace(applicationName))
            {
                throw new ArgumentException("A valid applicationName is required", "applicationName");
            }

            if (String.IsNullOrWhiteSpace(configurationFolderName))
            {
                throw new ArgumentException("A valid configurationFolderName is required", "configurationFolderName");
            }

            if (String.IsNullOrWhiteSpace(licenseConfigurationFolderName))
            {
                throw new ArgumentException("A valid licenseConfigurationFolderName is required", "licenseConfigurationFolderName");
            }

            if (String.IsNullOrWhiteSpace(licenseElementName))
            {
                throw new ArgumentException("A valid licenseElementName is required", "licenseElementName");
            }

            s_applicationName = applicationName;
            s_configurationFolderName = configurationFolderName;
            s_licenseConfigurationFolderName = licenseConfigurationFolderName;
            s_licenseElementName = licenseElementName;
        }

        #endregion

        #region Public Properties
        public static string ApplicationName
        {
            get
            {
                return s_applicationName;
            }
        }

        public static string UserConfigurationFolder
        {
            get
            {
                // SpecialFolder.ApplicationData is the per-user roaming root;
                // CommonConfigurationFolder uses the machine-wide CommonApplicationData root with
                // the same folder name.
                string root = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                return Path.Combine(root, BaseApplicationConfigurationFolderName);
            }
        }

        public static string CommonConfigurationFolder
        {
            get
            {
                string root = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                return Path.Combine(root, BaseApplicationConfigurationFolderName);
            }
        }

        public static string BaseLicenseConfigurationFolder
        {
            get
            {
                // Returns only the bare name, not combined with any root folder, unlike the two
                // configuration folder properties.
                return (s_licenseConfigurationFolderName);
            }
        }

        public static string LicenseElementApplicationName
        {
            get
            {
                return s_licenseElementName;
            }
        }

        public static string BaseApplicationConfigurationFolderName
        {
            get
            {
                return s_configurationFolderName;
            }
        }

        /// <summary>
        /// Only plain spaces are removed, so the default "BelleRo NX" becomes "BelleRoNX"; tabs
        /// and other whitespace stay.
        /// </summary>
        public static string BaseApplicationConfigurationFolderNameNoSpaces
        {
            get
            {
                return s_configurationFolderName.Replace(" ", string.Empty);
            }
        }
        #endregion
    }
}
