/*
 * Builds, from a product version string and two application names, version-tagged strings: a
 * shared data folder, a temp folder, a named-pipe name and a registry key path. The constructor
 * rejects null or whitespace inputs and requires the leading token of the version string to parse
 * as a Version, throwing ArgumentException otherwise. It computes every value once from that
 * parsed version, and the object only exposes them through read-only properties behind four
 * interfaces.
 */
using System;
using System.Globalization;

namespace GALRARIX.AppConfig
{
    internal sealed class AppConfig : GALRARIX.AppConfigInterface.IApplicationDirectory, GALRARIX.AppConfigInterface.IApplicationVersion, GALRARIX.AppConfigInterface.IReaderPluginsRegistry, GALRARIX.AppConfigInterface.IApplicationNamedPipes
    {
        internal AppConfig(
            string productVersionString,
            string applicationName,
            string abbreviatedApplicationName
            )
        {
            if (string.IsNullOrWhiteSpace(productVersionString))
            {
                throw new ArgumentException("IsNullOrWhiteSpace", "productVersionString");
            }
            if (string.IsNullOrWhiteSpace(applicationName))
            {
                throw new ArgumentException("IsNullOrWhiteSpace", "applicationName");
            }
            if (string.IsNullOrWhiteSpace(abbreviatedApplicationName))
            {
                throw new ArgumentException("IsNullOrWhiteSpace", "abbreviatedApplicationName");
            }
            Version parsedVersion;
            // Keeps only the text before the first space, so "2.3.1 beta" becomes "2.3.1"; a
            // leading space leaves an empty token, which then fails to parse.
            var dummy = productVersionString.Split(' ')[0];   // Eliminating optional garbage at the end of the product version string
            if (!Version.TryParse(dummy, out parsedVersion))
            {
                throw new ArgumentException("Illegal product version", "productVersionString");
            }


            ProductVersionString = productVersionString;
            VersionStringWithPoints = string.Format(CultureInfo.InvariantCulture, "{0}.{1}{2}{3}", parsedVersion.Major, parsedVersion.Minor, parsedVersion.Build > 0 ? "." : "",
                                                      parsedVersion.Build > 0 ? parsedVersion.Build.ToString("0", CultureInfo.InvariantCulture) : "");
            // Drops the dots, so "2.3.1" becomes "231", the suffix used by the folder and pipe
            // names below.
            VersionString = VersionStringWithPoints.Replace(".", "");
            // Abbreviated name comes first, then the version digits: "ABC" with "231" gives
            // "ABC231".
            ApplicationDataSubfolderWithVersion = string.Format(CultureInfo.InvariantCulture, "{1}{0}", VersionString, abbreviatedApplicationName);
            // Joins with literal backslashes under the machine-wide common application data
            // folder, not Path.Combine.
            ApplicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Example Instruments\\" + ApplicationDataSubfolderWithVersion;
            ApplicationTempFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), ApplicationDataSubfolderWithVersion);
            // Uses the full application name, not the abbreviation: "App" with "231" gives
            // "App231NamedPipe".
            ConstPipeName = string.Format(CultureInfo.InvariantCulture, "{1}{0}NamedPipe", VersionString, applicationName);
            // The key path ends with a backslash after the versioned subfolder name.
            ReaderPluginsRegistryPath = string.Format(CultureInfo.InvariantCulture, @"SOFTWARE\Example Instruments\Readers\{0}\", ApplicationDataSubfolderWithVersion);
        }


        public string VersionStringWithPoints { get; private set; }
        public string ProductVersionString { get; private set; }

        public string ApplicationDataSubfolderWithVersion { get; private set; }
        public string ApplicationDataFolder { get; private set; }
        public string ApplicationTempFolder { get; private set; }
        public string ConstPipeName { get; private set; }

        public string ReaderPluginsRegistryPath { get; private set; }

        private string VersionString { get; set; }
    }
}
