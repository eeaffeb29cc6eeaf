/*
 * Inspects an assembly file in a temporary child AppDomain, so the inspected assembly is not left
 * loaded in the calling domain. The constructor does the work at once. It validates the file's
 * directory, creates the child domain and builds an AssemblyLoader there through a proxy. It then
 * copies the name and plugin flag back, unloads the domain and stops its own resolver.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace GALRARIX.PluginsFrameworkManager.Helpers
{
    internal sealed class SeparateAppDomainAssemblyLoader
    {
        public SeparateAppDomainAssemblyLoader(FileInfo assemblyLocation, IEnumerable<string> assemblyResolvePaths)
        {
            LoadAssembly(assemblyLocation, assemblyResolvePaths);
        }

        public bool ContainsPlugins { get; private set; }
        
        public AssemblyName AssemblyName { get; private set; }

        public void LoadAssembly(FileInfo assemblyLocation, IEnumerable<string> assemblyResolvePaths)
        {
            if (assemblyLocation == null)
                throw new ArgumentNullException("assemblyLocation");

            DirectoryInfo directory = assemblyLocation.Directory;

            if (directory == null)
                throw new ArgumentException("assemblyLocation is invalid");

            if (string.IsNullOrEmpty(directory.FullName))
                throw new InvalidOperationException("Directory can't be null or empty.");

            if (!Directory.Exists(directory.FullName))
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Directory not found {0}", directory.FullName));

            var childDomain = BuildChildDomain(AppDomain.CurrentDomain);

            var assemblyLoadResolver = new AssemblyLoadResolver();
            // The parent domain also needs a resolver while the proxy is created and called,
            // searching this library's own directory first and then the extra paths.
            var assemblyDirectoryPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            assemblyLoadResolver.StartResolving(new[] { assemblyDirectoryPath }.Concat(assemblyResolvePaths ?? Enumerable.Empty<string>()));

            try
            {
                var t = typeof(AssemblyLoader);

                var proxy = (AssemblyLoader)childDomain.CreateInstanceFrom(t.Assembly.Location, t.FullName).Unwrap();

                proxy.LoadAssembly(assemblyLocation.FullName, assemblyResolvePaths);

                // Both results are read here, before the finally unloads the child domain, after
                // which the proxy can no longer be called.
                AssemblyName = proxy.AssemblyName;
                ContainsPlugins = proxy.ContainsPlugins;
            }
            finally
            {
                AppDomain.Unload(childDomain);
                assemblyLoadResolver.StopResolving();
            }
        }

        private AppDomain BuildChildDomain(AppDomain parentDomain)
        {
            // Copying the parent's evidence and setup information gives the child the same base
            // directory and configuration.
            var evidence = new System.Security.Policy.Evidence(parentDomain.Evidence);
            var setup = parentDomain.SetupInformation;
            
            return AppDomain.CreateDomain("DiscoveryRegion", evidence, setup);
        }
    }
}
