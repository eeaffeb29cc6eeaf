using System;
using System.Globalization;
using System.Reflection;

namespace SoftMaxPro.Logger {
    /// <summary>
    /// SMP-specific Logger setup that determines the version-specific
    /// application data folder and the log folder beneath it.
    /// </summary>
    public static class SMPLoggerSetup {
        /// <summary>
        /// Return a string containing the path to the SMP log files.
        /// </summary>
        /// <returns>Log file path.</returns>
        public static string GetLogFolder() {
            // The log folder is always the "Log" subfolder of the version-specific application
            // data folder.
            string result = GetSmpApplicationDataFolder() + @"\Log";
            return result;
        }

        /// <summary>
        /// Returns an SMP version-specific name that does not contain the
        /// minor version.
        /// </summary>
        /// <returns>SMP version-specific name.</returns>
        private static string GetSmpApplicationDataFolderName() {
            // With no managed entry assembly the version cannot be read, so a fixed folder name is
            // used instead.
            if (Assembly.GetEntryAssembly() == null) {
                return "SMP651";
            }
            var version = Assembly.GetEntryAssembly().GetName().Version;
            // Major and minor are joined without a separator and the build number is added only
            // when it is above zero, so version 6.5.0 gives "SMP65" and 6.5.1 gives "SMP651".
            return "SMP" + version.Major + version.Minor +
                   (version.Build > 0 ? version.Build.ToString("0", CultureInfo.InvariantCulture) : "");
        }

        /// <summary>
        /// Return a string containing the path to the SMP application data folder.
        /// </summary>
        /// <returns>Application data folder path.</returns>
        public static string GetSmpApplicationDataFolder() {
            // The machine-wide application data folder is shared by all users, so every account
            // writes to the same version-specific folder.
            string result = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                            @"\IxleRix\" + GetSmpApplicationDataFolderName();
            return result;
        }
    }
}
