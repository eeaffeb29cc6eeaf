/*
 * Loads one assembly into whatever AppDomain it is created in and reports its name and whether any
 * of its types carry PluginAttribute. Deriving from MarshalByRefObject lets another domain drive
 * it through a proxy and read back only the two result properties. LoadAssembly keeps an
 * AssemblyLoadResolver active only for the duration of the load and the inspection.
 */
namespace GALRARIX.PluginsFrameworkManager.Helpers
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using CommonComponents.PluginFramework;

    internal sealed class AssemblyLoader : MarshalByRefObject
    {
        public AssemblyLoader()
        {
            _assemblyLoadResolver = new AssemblyLoadResolver();
        }

        public AssemblyName AssemblyName { get; private set; }

        public bool ContainsPlugins { get; private set; }

        /// <summary>
        /// Targets a required assembly and uses it in the current Appdomain.
        /// </summary>
        /// <param name="assemblyPath">The target assembly's path.</param>
        /// <param name="assemblyResolvePaths">The paths to search for missing references.</param>
        internal void LoadAssembly(string assemblyPath, System.Collections.Generic.IEnumerable<string> assemblyResolvePaths)
        {
            try
            {
                var assemblyDirectoryPath = Path.GetDirectoryName(assemblyPath);

                // The assembly's own directory is searched first, then the extra paths; a null
                // list of extra paths is treated as empty.
                _assemblyLoadResolver.StartResolving(new[] {assemblyDirectoryPath}.Concat(assemblyResolvePaths ?? Enumerable.Empty<string>()));

                var asm = Assembly.LoadFrom(assemblyPath);

                AssemblyName = asm.GetName();
                ContainsPlugins = DoesAssemblyContainPlugins(asm);
            }
            finally
            {
                _assemblyLoadResolver.StopResolving();
            }
        }

        /// <summary>
        /// Looks only at attributes declared directly on each type, since inheritance is turned
        /// off, and stops at the first PluginAttribute found; exceptions from GetTypes propagate
        /// out of LoadAssembly.
        /// </summary>
        private static bool DoesAssemblyContainPlugins(Assembly assembly)
        {
            var destTypes = assembly.GetTypes();
            
            foreach (var type in destTypes)
            {
                var customAttributes = type.GetCustomAttributes(false);
                
                foreach (var attribute in customAttributes)
                {
                    var pluginAttribute = attribute as PluginAttribute;
                    
                    if (pluginAttribute != null)
                        return true;
                }
            }
            return false;
        }

        private readonly AssemblyLoadResolver _assemblyLoadResolver;
    }
}
