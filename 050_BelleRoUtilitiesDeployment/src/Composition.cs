/*
 * Builds a MEF composition container from the assemblies and directories named in the
 * configuration's modules section. ConfigureContainerUsingAppConfig reads the assembly and
 * directory values and passes them, with the application's base directory, to ConfigureContainer.
 * ConfigureContainer finds each name by a recursive search under that base and wraps each match in
 * an assembly or directory catalog, all held by one aggregate catalog. Names that cannot be found
 * are dropped rather than raising an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;

namespace BelleRo.Utilities.Deployment
{
    public static class Composition
    {
        private const string assemblyKeyName = "assembly";
        private const string directoryKeyName = "directory";

        public static CompositionContainer ConfigureContainerUsingAppConfig()
        {
            string basePath = AppDomain.CurrentDomain.BaseDirectory;

            // Either list is null when the modules section or that key is absent, and
            // ConfigureContainer treats null as no entries.
            var dirValues = Utilities.GetConfigurationValues(directoryKeyName);
            var assemblyValues = Utilities.GetConfigurationValues(assemblyKeyName);

            return ConfigureContainer(basePath, assemblyValues, dirValues);
        }

        public static CompositionContainer ConfigureContainer(string basePath, IEnumerable<string> assemblyNames, IEnumerable<string> assemblyDirectories)
        {
            var catalog = new AggregateCatalog();
            if (assemblyNames != null)
            {
                // Assembly catalogs are added before directory catalogs, and a name with no
                // matching file yields null and is filtered out here.
                foreach (var c in assemblyNames.Select(n => _GetAssemblyCatalog(basePath, n)).Where(c => c != null))
                    catalog.Catalogs.Add(c);
            }

            if (assemblyDirectories != null)
            {
                foreach (var c in assemblyDirectories.Select(d => _GetAssemblyDirectoryCatalog(basePath, d)).Where(c => c != null))
                    catalog.Catalogs.Add(c);
            }

            return new CompositionContainer(catalog);
        }


        private static ComposablePartCatalog _GetAssemblyCatalog(string basePath, string assemblyName)
        {
            // Returns the first match from a depth-first search below basePath, or null if nothing
            // matches.
            var assemblyItem = Utilities.FindFile(basePath, assemblyName);
            if (assemblyItem == null)
                return null;

            return new AssemblyCatalog(assemblyItem);
        }

        private static ComposablePartCatalog _GetAssemblyDirectoryCatalog(string basePath, string directoryName)
        {
            var assemblyDir = Utilities.FindDirectory(basePath, directoryName);
            if (assemblyDir == null)
                return null;

            return new DirectoryCatalog(assemblyDir);
        }
    }
}
