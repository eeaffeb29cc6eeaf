using System.Globalization;
using System.IO;
using System.Reflection;

namespace SoftMaxPro.Utilities
{
    using SoftMaxPro.Constants;

    /// <summary>
    /// Helper class for getting application setting values
    /// </summary>
    public static class ApplicationSettingsHelper
    {
        /// <summary>
        /// Gets the application name together with its version information
        /// </summary>
        /// <returns>the application name with version</returns>
        public static string SoftMaxProWithVersion()
        {
            return GetSmpApplicationName();
        }

        /// <summary>
        /// Get SMP Application name 
        /// </summary>
        /// <returns>String</returns>
        public static string GetSmpApplicationName()
        {
            // The four parts are always joined by single spaces, so an empty subtitle or
            // development version leaves extra spaces in the result, and a null subtitle formats
            // as empty.
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", Properties.Resources.ApplicationName, SMPConstants.GetProductVersionString, ApplicationSubtitle, DevelopmentVersion);
        }

        /// <summary>
        /// Attempts to get the AssemblyConfigurationAttribute from the entry assembly
        /// </summary>
        /// <returns>found Development version else <see cref="string.Empty"/></returns>
        public static string DevelopmentVersion
        {
            get
            {
                // GetEntryAssembly returns null when the process has no managed entry point, such
                // as when hosted from unmanaged code, so both the null check and the empty
                // fallback are needed.
                Assembly assembly = Assembly.GetEntryAssembly();
                if (assembly == null)
                {
                    return string.Empty;
                }

                // The configuration attribute is optional; an assembly built without it falls
                // through to an empty string instead of throwing.
                if (assembly.GetCustomAttribute(typeof(AssemblyConfigurationAttribute)) is AssemblyConfigurationAttribute attr)
                {
                    return attr.Configuration;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the application subtitle
        /// </summary>
        public static string ApplicationSubtitle { get; set; }

        /// <summary>
        /// Get a string representation of the executing directory
        /// </summary>
        public static string GetApplicationPathString
        {
            get
            {
                Assembly assembly = Assembly.GetEntryAssembly();
                if (assembly == null)
                {
                    return string.Empty;
                }
                else
                {
                    // A trailing backslash is always appended so callers can concatenate file
                    // names directly; the empty fallback has no separator.
                    return Path.GetDirectoryName(assembly.Location) + "\\";
                }
            }
        }
    }
}
