/*
 * Holds shared helpers. Two recursive depth-first searches return the full path of the first file
 * or directory with a given relative name under a base folder. A reader returns all values stored
 * under a key in the modules configuration section.
 */
using System.Configuration;
using System.IO;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace BelleRo.Utilities.Deployment
{
    internal static class Utilities
    {
        public static string FindFile(string basePath, string fileName)
        {
            // The base folder is checked first, then each subdirectory's whole subtree in turn.
            // For "x.dll" under "C:\app", C:\app\x.dll is tried, then C:\app\A\x.dll and
            // everything below A, before C:\app\B\x.dll.
            var currentPath = Path.Combine(Path.GetFullPath(basePath), fileName);
            if (File.Exists(currentPath))
                return currentPath;

            foreach (var d in Directory.GetDirectories(basePath))
            {
                currentPath = FindFile(d, fileName);
                if (currentPath != null)
                    return currentPath;
            }

            return null;
        }

        public static string FindDirectory(string basePath, string directoryName)
        {
            var currentPath = Path.Combine(Path.GetFullPath(basePath), directoryName);
            if (Directory.Exists(currentPath))
                return currentPath;

            foreach (var d in Directory.GetDirectories(basePath))
            {
                currentPath = FindDirectory(d, directoryName);
                if (currentPath != null)
                    return currentPath;
            }

            return null;
        }

        private const string modulesSectionName = "modules";

        public static IEnumerable<string> GetConfigurationValues(string keyName)
        {
            // The cast expects the section handler to return a NameValueCollection, as
            // NameValueMultipleSectionHandler does; GetValues gives every value added under the
            // key, or null if the key is absent.
            var section =
                (NameValueCollection)ConfigurationManager.GetSection(modulesSectionName);

            if (section != null)
                return section.GetValues(keyName);

            return null;
        }
    }
}
