using System;
using System.Diagnostics.CodeAnalysis;

using System.Runtime.InteropServices;

using BelleRo.Licensing.Strategies.Hasp;

namespace BelleRo.Licensing
{
    /// <summary>
    /// "License" provides run-time management of licensing for the software
    /// 
    /// Provides the following functionality:
    /// 
    /// Computes the "System ID" used to implement fixed location software licensing
    /// placed in a file. This allows the user to send the license server administrator all
    /// of the information needed to generate a license file that allows this PC to run 
    /// specific licensed functionality in this software.
    /// 
    /// Allocates run-time resources to analyze one or more system licensing databases.  Can 
    /// detect when the protection device and/or license files change and automatically 
    /// reallocates/re-analyzes the database as needed. Provides client software (i.e. user
    /// interface) with licensing status change notifications.
    /// 
    /// Provides query methods that allow client software to determine if specific features
    /// are present.
    /// </summary>
    public static class License
    {
        #region Static Public Methods

        #region Initialize

        /// <summary>
        /// Determines whether the license is initialized
        /// </summary>
        public static bool IsInitialized
        {
            get
            {
                // Reports the state of the single strategy instance, so it is true only after
                // Initialize has succeeded and before Shutdown.
                return s_License.IsInitialized;
            }
        }

        /// <summary>
        /// Provide client software with explicit control over the time/place of
        /// initializing the licensing subsystem
        /// </summary>
        /// <exception cref="LicensingException">
        /// A licensing fault occurred which inhibits further use of the subsystem as long  
        /// as the fault condition is present
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// A software fault exists that requires a bug report that describes 
        /// the operations that were performed before the exception show in 
        /// the dialog box arose.
        /// </exception>
        public static void Initialize()
        {
            // Failures come back as LicensingException after the strategy's three attempts have
            // all failed.
            s_License.Initialize();
        }

        /// <summary>
        /// Provide client software with explicit control over the time/place of
        /// initializing the licensing subsystem
        /// </summary>
        /// <param name="configurationFolderName">This is ignored in Hasp license strategy</param>
        /// <param name="licenseFileApplicationName">This is ignored in Hasp license strategy</param>
        /// 
        /// <exception cref="LicensingException">
        /// A licensing fault occurred which inhibits further use of the subsystem as long  
        /// as the fault condition is present
        /// </exception>
        /// 
        /// <exception cref="InvalidOperationException">
        /// A software fault exists that requires a bug report that describes 
        /// the operations that were performed before the exception show in 
        /// the dialog box arose.
        /// </exception>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters",
            MessageId = "licenseFileApplicationName")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters",
            MessageId = "configurationFolderName")]
        public static void Initialize(string configurationFolderName, string licenseFileApplicationName)
        {
            // Both arguments are ignored; this is the same as the parameterless Initialize.
            Initialize();
        }
        #endregion

        #region Shutdown

        /// <summary>
        /// Provide client software with explicit control over the time/place of
        /// deinitializing the licensing subsystem
        /// </summary>
        public static void Shutdown()
        {
            s_License.Shutdown();
        }

        #endregion

        #region Configuration

        /// <summary>
        /// "Product" is the name of the product from the "license file" for whose 
        /// licensing database currently has focus
        /// </summary>
        public static string Product
        {            
            get
            {
                // This and the other configuration properties always return an empty string, never
                // null.
                return String.Empty;
            }
        }

        /// <summary>
        /// "SystemID" computes the base system ID, based on the host computer's MAC
        /// address (NETBios) or other unique value keyed in the license file
        /// </summary>
        /// <exception cref="NotSupportedException">
        /// In this Hasp based implementation System Id is not supported.
        /// </exception>
        [CLSCompliant(false)]
        public static UInt32 SystemID
        {
            get
            {
                // Every read of this property throws, so callers must not query it under this
                // strategy.
                throw new NotSupportedException("SystemID");
            }
        }

        /// <summary>
        /// "User" is the user name extracted from the license file based on the
        /// value of "_HASPKEYID".
        /// </summary>
        public static string User
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// "Organization" is the organization/company/office name extracted from the
        /// license file based on the value of "_HASPKEYID"
        /// </summary>
        public static string Organization
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// "Information" is text extracted from the license file that can be shown
        /// in an "ADS Document Properties" dialog box.
        /// </summary>
        public static string Information
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// "LicensingConfigurationFilePath" is the full path to the file that 
        /// contains the list of valid system databases and associated
        /// configuration parameters
        /// </summary>
        public static string LicensingConfigurationFilePath
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// "LicensingConfigurationFilePath" is the full path to the license file
        /// for the current license database
        /// </summary>
        public static string LicenseFilePath
        {
            get
            {
                return String.Empty;
            }
        }

        #endregion

        #region FeatureExists

        /// <summary>
        /// "FeatureExists" determines whether a software feature is present in the
        /// licensing database 
        /// </summary>
        /// <param name="featureName">
        /// "featureName" is the value of an entry in an "Id" attribute in a
        /// "<License>" element contained in the license file. The known values 
        /// are listed in the "LicenseFileKeys" class.
        /// </param>
        /// <returns>
        /// Always true in this implementation.
        /// </returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters",
            MessageId = "featureName")]
        public static bool FeatureExists(string featureName)
        {
            // Returns true for any name, including null or an unknown key.
            return true;
        }

        #endregion

        #region IsFeatureEnabled

        /// <summary>
        /// "IsFeatureEnabled" determines whether a software feature is present in the
        /// licensing database and has been activated by the protection device (if
        /// required).
        /// </summary>
        /// <param name="featureName">
        /// "featureName" is the value of an entry in an "Id" attribute in a
        /// "<License>" element contained in the license file. The known values 
        /// are listed in the "LicenseFileKeys" class.
        /// </param>
        /// <returns>
        /// True only for the Count Nuclei application module; otherwise false.
        /// </returns>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters",
            MessageId = "featureName")]
        public static bool IsFeatureEnabled(string featureName)
        {
            // Case-sensitive ordinal comparison. Only the exact text of
            // LicenseFileKeys.CountNucleiApplicationModule returns true; null, any other key or a
            // different case returns false.
            return (featureName == "Count Nuclei Application Module");
        }

        /// <summary>
        /// Adds handler to fire when key becomes available/unavailable
        /// </summary>
        /// <param name="handler">Delegate to run when key present state changes</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters",
            MessageId = "handler")]
        public static void AddStatusHandler(EventHandler<LicenseStatusEventArgs> handler)
        {
        }

        /// <summary>
        /// Removes handler to fire when key becomes available/unavailable
        /// </summary>
        /// <param name="handler">Delegate to run when key present state changes</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters",
            MessageId = "handler")]
        public static void RemoveStatusHandler(EventHandler<LicenseStatusEventArgs> handler)
        {
        }

        #endregion
        #endregion

        #region Private Data

        /// <summary>
        /// Created once during type initialization and shared by every static member of this class.
        /// </summary>
        private static readonly ILicensingStrategy s_License = new LicensingHasp();

        #endregion
    }
}
