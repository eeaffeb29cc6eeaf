/*
 * Extends the process PATH with extra directories so that native libraries can be found there.
 * Partial directory names come from the caller or from the unmanagedDirectory key of the modules
 * section. Each is found by a recursive search under the entry assembly's folder, and only the
 * ones found are appended. The change affects only the current process environment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;

namespace BelleRo.Utilities.Deployment
{
    public static class SearchPath
    {
      private const string unmanagedDirectoriesKey = "unmanagedDirectory";

        public static void ConfigureUnmanagedSearchPathUsingAppConfig()
        {
            IEnumerable<string> dirValues = Utilities.GetConfigurationValues(unmanagedDirectoriesKey);

            ConfigureUnmanagedSearchPathUsingPartialPaths(dirValues);
        }

        public static void ConfigureUnmanagedSearchPathUsingPartialPaths(IEnumerable<string> partialPaths)
        {
            // Null, which the config route yields when the key or section is missing, leaves PATH
            // untouched.
            if (partialPaths == null) return;

            var entryAssembly = Assembly.GetEntryAssembly();
            // The search root is the entry assembly's folder, not the AppDomain base directory
            // that Composition uses.
            var basePath = Path.GetDirectoryName(entryAssembly.Location);

            var directories =
                partialPaths.Select(d => Utilities.FindDirectory(basePath, d)).Where(d => d != null).ToList();

            if (directories.Count <= 0) return;

            ConfigureUnmanagedSearchPath(directories);
        }

        public static void ConfigureUnmanagedSearchPath(IEnumerable<string> additionalPaths)
        {
            // get the path
            var originalPath = Environment.GetEnvironmentVariable("PATH");
            var pathElements = originalPath.Split(';');

            // See which paths already exist so we don't double add them.
            // PATH is case insensitive, so uppercase it to compare.
            var uppercasePaths = pathElements.Select(p => p.ToUpperInvariant());

            // Example: PATH "C:\Windows;C:\Tools" plus "c:\tools" and "D:\Native" gives
            // "C:\Windows;C:\Tools;D:\Native", because "c:\tools" matches case-insensitively;
            // existing entries stay first, in their original order.
            var rebuiltPath = pathElements.Union(additionalPaths.Where(p => !uppercasePaths.Contains(p.ToUpperInvariant())));

            var joinedPath = string.Join(";", rebuiltPath);

            Environment.SetEnvironmentVariable("PATH", joinedPath);
        }
    }
}
