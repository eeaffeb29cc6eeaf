/*
 * Supplies assemblies that the runtime cannot find on its own. It does this by hooking
 * AppDomain.AssemblyResolve between StartResolving and StopResolving and searching a set of
 * directories. For each resolve request it first reuses an already loaded assembly with the same
 * full name. Failing that, it searches the directories recursively for a file named after the
 * simple name, and finally falls back to Assembly.Load. A per-instance list of names in progress
 * stops a nested request for the same name from recursing. Each StartResolving call adds one
 * subscription, so callers pair it with StopResolving in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace GALRARIX.PluginsFrameworkManager.Helpers
{
    internal sealed class AssemblyLoadResolver
    {
        public AssemblyLoadResolver()
        {
            _currentlyResolvingAssemblyName = new List<string>();
        }

        /// <summary>
        /// Starts resolving unknown assemblies.
        /// </summary>
        /// <param name="assemblyResolvePaths">the paths to search for unknown assemblies.</param>
        /// <exception cref="System.ArgumentException">when assemblyPath is not valid</exception>
        public void StartResolving(IEnumerable<string> assemblyResolvePaths)
        {
            if (assemblyResolvePaths == null)
                throw new ArgumentException("assemblyResolvePaths \"" + assemblyResolvePaths + "\" is not valid");

            // The query is deferred, so the caller's sequence is re-enumerated and its empty
            // entries dropped on every resolve request, not once here.
            _assemblyResolveDirectoryInfos = from assemblyPath in assemblyResolvePaths
                                             where !string.IsNullOrEmpty(assemblyPath)
                                             select new DirectoryInfo(assemblyPath);

            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        /// <summary>
        /// Stops resolving unknown assemblies.
        /// </summary>
        public void StopResolving()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            return OnResolve(args, _assemblyResolveDirectoryInfos);
        }

        private Assembly OnResolve(ResolveEventArgs args, IEnumerable<DirectoryInfo> assemblyResolveDirectoryInfos)
        {
            // If the assembly asked for is already loaded, return it.

            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(asm => string.Equals(asm.FullName, args.Name, StringComparison.OrdinalIgnoreCase));
            if (assembly != null)
                return assembly;

            // If the assembly is already being resolved, return null.

            if (_currentlyResolvingAssemblyName.Contains(args.Name))
                return null;

            // If the assembly doesn't exist, attempt to load from the given currently resolving directory.

            try
            {
                // Recording the name before loading means that if Assembly.Load below raises
                // AssemblyResolve for the same name, the nested call returns null instead of
                // recursing without end.
                _currentlyResolvingAssemblyName.Add(args.Name);

                AssemblyName assemblyName = new AssemblyName(args.Name);

                Assembly missingAssembly = null;

                foreach (var directoryInfo in assemblyResolveDirectoryInfos)
                {
                    if (!directoryInfo.Exists)
                        continue;

                    FileInfo[] fileInfos = directoryInfo.GetFiles(assemblyName.Name + ".dll", SearchOption.AllDirectories);

                    foreach (var fileInfo in fileInfos)
                    {
                        missingAssembly = fileInfo.Exists ? Assembly.LoadFrom(fileInfo.FullName) : null;

                        if (missingAssembly != null)
                            return missingAssembly;
                    }
                }

                // Reached only when no directory yields a match; any exception from Assembly.Load
                // propagates out of the handler after the finally clears the name.
                missingAssembly = Assembly.Load(args.Name);
                return missingAssembly;
            }
            finally
            {
                _currentlyResolvingAssemblyName.Remove(args.Name);
            }
        }

        private IEnumerable<DirectoryInfo> _assemblyResolveDirectoryInfos;
        private readonly List<string> _currentlyResolvingAssemblyName;
    }
}
