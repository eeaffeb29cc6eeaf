/*
 * Registry of discovered plugin factories, queried by plugin type or by source assembly.
 */
using System.Collections.Generic;
using System.Reflection;

namespace GALRARIX.PluginsFrameworkManager.Helpers
{
    /// <summary>
    /// Holds info about all plugins loaded
    /// </summary>
    internal interface IPluginStore
    {
        void AddPlugin(IPluginFactoryWithAssembly<object> factory);

        IEnumerable<IPluginFactoryWithAssembly<T>> GetPluginsOf<T>() where T : class;

        /// <summary>
        /// An empty result makes the manager reflect over that assembly again.
        /// </summary>
        IEnumerable<IPluginFactoryWithAssembly<T>> GetPluginsByAssembly<T>(Assembly assembly) where T : class;

        void ForgetAll();
    }
}
