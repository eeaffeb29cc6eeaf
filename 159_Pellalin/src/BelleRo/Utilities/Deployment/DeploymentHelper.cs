namespace BelleRo.Utilities.Deployment
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// A helper class to hep an application resolve referenced assemblies.
    /// </summary>
    internal static class DeploymentHelper
    {
        #region Properties

        /// <summary>
        /// Gets the absolute base path where this assembly resides.
        /// </summary>
        public static string BasePath
        {
            // Cached after the first call; the value is the folder holding this assembly.
            get
            {
                // Calculates location only once
                if (string.IsNullOrEmpty(s_resolverBasePath))
                {
                    // Get the directory that holds this assembly.
                    var directoryAbsolutePath = typeof(DeploymentHelper).Assembly.Location;
                    s_resolverBasePath = Directory.GetParent(directoryAbsolutePath).FullName;
                }

                return s_resolverBasePath;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Handle issues with application level path issues. Searches the base path and the found
        ///  sub-directories for a dll, then an exe.
        /// </summary>
        public static void SetupAssemblyResolutionPaths(IEnumerable<string> subDirectoryNames)
        {
            // Module global for search
            if (s_resolverDirectories != null)
            {
                // Only the first call takes effect, so the resolve handler is never attached twice
                // and later directory names are ignored.
                return;
            }

            s_resolverDirectories = new List<string>
            {
                // Start with home in path.
                BasePath
            };
            // Names with no matching folder are dropped; the search order is the base path first,
            // then the found folders in the given order.
            List<string> additionalPaths =
                subDirectoryNames
                    .Select(n => _FindDirectory(BasePath, n))
                    .Where(p => p != null)
                    .ToList();
            foreach (var path in additionalPaths)
            {
                s_resolverDirectories.Add(path);
            }

            // Handle assembly resolution failures.
            AppDomain.CurrentDomain.AssemblyResolve += _AssemblyLoadResolver;
        }

        /// <summary>
        /// Handle unmanaged lib loads from component directories.
        /// By default, Windows uses potentially random order of loading missing *.lib dependancies.
        /// Adding this assumes predictable load order and does not cause the possiblity of incorrect unmanaged load.
        /// Call this routine after call to 'SetupAssemblyResolutionPaths'
        /// </summary>
        public static void SetupUnmanagedSearchPaths()
        {
            // Tell windows to take these paths before system paths. 
            SearchPath.ConfigureUnmanagedSearchPath(s_resolverDirectories);
        }

        /// <summary>
        /// Returning null lets the runtime report the load failure as usual.
        /// </summary>
        private static Assembly _AssemblyLoadResolver(object sender, ResolveEventArgs args)
        {
            // Check already loaded with matching full signature
            Assembly alreadyLoadedAssembly =
                AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(it => it.FullName == args.Name);
            if (alreadyLoadedAssembly != null)
            {
                return alreadyLoadedAssembly;
            }

            // Convert partial name to file - throw away version 
            string fileRelative = args.Name;
            int versionSeperator = args.Name.IndexOf(',');
            if (versionSeperator != -1)
            {
                fileRelative = args.Name.Substring(0, versionSeperator);
            }

            // Search our local paths for desired dll or exe
            // attempt load on first success
            foreach (string path in s_resolverDirectories)
            {
                foreach (string extension in s_resolverExtensions)
                {
                    string absolutePath = Path.Combine(path, fileRelative + extension);
                    if (File.Exists(absolutePath))
                    {
                        // The first match wins: folders in list order, and within each folder
                        // ".dll" before ".exe".
                        return Assembly.LoadFrom(absolutePath);
                    }
                }
            }

            // We never found it. Don't attempt any more search.
            return null;
        }

        /// <summary>
        /// Retrieve path to directory.
        /// </summary>
        /// <returns>Absolute path or null on failure</returns>
        private static string _FindDirectory(string basePath, string directoryName)
        {
            // Try this directory first.
            string directory = Path.Combine(basePath, directoryName);
            if (Directory.Exists(directory))
            {
                return directory;
            }

            // Try sub-directories after.
            foreach (var childDirectory in Directory.GetDirectories(basePath))
            {
                directory = _FindDirectory(childDirectory, directoryName);
                if (directory != null)
                {
                    return directory;
                }
            }

            // Failure.
            return null;
        }

        #endregion Methods

        #region Fields

        private static readonly string[] s_resolverExtensions = new string[] { ".dll", ".exe" };
        private static string s_resolverBasePath;
        private static List<string> s_resolverDirectories;

        #endregion Fields
    }
}
