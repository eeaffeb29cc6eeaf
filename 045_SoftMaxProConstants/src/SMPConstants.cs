using System;
using System.Diagnostics;
using System.Reflection;
using GALRARIX.AppConfig;
using GALRARIX.AppConfigInterface;

namespace SoftMaxPro.Constants
{
    /// <summary> 
    /// SMP Constants
    /// Holds static constants and provides related methods.
    /// </summary>
    public static class SMPConstants
    {
        #region InitializeConstants region

        /// <summary>Application Directory</summary>
        private static IApplicationDirectory AppDirectory;

        /// <summary>Application Version</summary>
        private static IApplicationVersion AppVersion;

        /// <summary>Application Named Pipes</summary>
        private static IApplicationNamedPipes AppNamedPipes;

        /// <summary>Reader Plugins Registry</summary>
        private static IReaderPluginsRegistry ReaderPluginsRegistry;

        /// <summary>
        /// Can be called again after the static constructor to replace all four fields with values
        /// built from another product version string.
        /// </summary>
        public static void Initialize(string productVersionString)
        {
            try
            {
                // Getting app directory.
                IAppConfigFactory appFactory =
                    AppConfigFactory.InitializeAppConfigFactory(productVersionString, "SoftMaxPro", "SMP");
                // Each field is set in turn, so a failure partway through keeps earlier fields
                // from the new factory and later ones from before.
                AppDirectory = appFactory.GetApplicationDirectory();
                AppVersion = appFactory.GetApplicationVersion();
                AppNamedPipes = appFactory.GetApplicationNamedPipes();
                ReaderPluginsRegistry = appFactory.GetReaderPluginsRegistry();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Static constructor. MUST BE FIRST INITIALIZED AND ALWAYS HAVE THIS STATIC CTOR
        /// </summary>
        static SMPConstants()
        {
            try
            {
                // The entry assembly is null when this code is hosted without a managed entry
                // point (for example under some test runners), so the executing assembly supplies
                // the version instead.
                Assembly currentAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                string smpVersion = VersionExtension.GetSmpVersionFromProductInfoDot(System.Diagnostics.FileVersionInfo.GetVersionInfo(currentAssembly.Location), currentAssembly);
                // Runs on first access to any member, so every getter below sees the fields
                // already set; an exception here becomes a TypeInitializationException and leaves
                // the class unusable for the rest of the process.
                Initialize(smpVersion);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Methods region

        /// <summary>
        /// Property to get the application directory.
        /// </summary>
        public static IApplicationDirectory ApplicationDirectory
        {
            get { return AppDirectory; }
        }

        /// <summary>
        /// Property to get the application DataDirectoryFolder including version info.
        /// Example return: 
        /// "C:\Users\%UserProfile%\AppData\Local\SoftMaxPro\7.1.0" for non-internal builds and
        /// "C:\Users\%UserProfile%\AppData\Local\SoftMaxPro" for internal builds
        /// </summary>
        /// <returns>  The full data directory and version folder. </returns>
        public static string GetSmpApplicationDataSubfolderWithVersion
        {
            get { return AppDirectory.ApplicationDataSubfolderWithVersion; }
        }

        /// <summary>
        /// Method to get the application DataDirectoryFolder.
        /// Example return: "C:\Users\%UserProfile%\AppData\Local\SoftMaxPro"
        /// </summary>
        /// <returns> The full data directory path. </returns>
        public static string GetSmpApplicationDataFolder()
        {
            return AppDirectory.ApplicationDataFolder;
        }

        /// <summary>
        /// Method to get the application TemporaryFolder, making sure it exists.
        /// Example return: "C:\Users\%UserProfile%\AppData\Local\Temp\SoftMaxPro"
        /// </summary>
        /// <returns> The full temporary directory path. </returns>
        public static string GetSmpApplicationTempFolder()
        {
            // The check runs on every call, so the folder is recreated if it was deleted after
            // startup.
            DirectoryUtility.CheckDirectoryExists(AppDirectory.ApplicationTempFolder, true);
            return AppDirectory.ApplicationTempFolder;
        }

        /// <summary>
        /// Property to get the version string separated by points
        /// </summary>
        public static string GetVersionStringWithPoints
        {
            get { return AppVersion.VersionStringWithPoints; }
        }

        /// <summary>
        /// Property to get the product version string
        /// </summary>
        public static string GetProductVersionString
        {
            get { return AppVersion.ProductVersionString; }
        }

        /// <summary>
        /// Pipe name comes from the factory, so it is only as current as the last Initialize call.
        /// </summary>
        public static string GetConstPipeName
        {
            get { return AppNamedPipes.ConstPipeName; }
        }

        /// <summary>
        /// Fixed path that does not come from the factory, so it stays the same whatever product
        /// version is passed to Initialize.
        /// </summary>
        public static string ReaderPluginsRegistryPath => @"SOFTWARE\IxleRix\Readers\SMP";

        /// <summary>Protocol file extension (no dot) used when no GxP plug-in gives one.</summary>
        public const string SmpProtocolsExtension = "spr";

        #endregion
    }
}
