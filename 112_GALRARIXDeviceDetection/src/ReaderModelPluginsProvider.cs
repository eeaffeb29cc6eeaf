/*
 * Loads reader-model plugins through the plugin framework's manager and creates an instance of
 * each one. Each GetPlugins call obtains a manager for IReaderModelPlugin, attaches an error
 * handler while loading, loads assemblies matching a file pattern, then instantiates every plugin
 * registered under a fixed name pair. Load errors are logged through LoggerFactory only when a
 * logger is set.
 */
namespace GALRARIX.DeviceDetection
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using PluginsFrameworkManager;
    using CommonComponents.Logging;
    using DeviceInterface;

    internal class ReaderModelPluginsProvider : IReaderModelPluginsProvider
    {
        /// <summary>
        /// File-name pattern matching assemblies whose names contain SoftMaxPro.
        /// </summary>
        const string ReaderPluginAssemblySearchPattern = "*SoftMaxPro*";

        void pluginManager_InternalErrorEvent(object sender, ErrorEventArgs args)
        {
            // Events without arguments or without an exception are ignored.
            if ((args == null) || args.GetException() == null)
            {
                return;
            }

            if (LoggerFactory.Logger != null)
            {
                LoggerFactory.Logger.Error("Exception on loading plugins: " + args.GetException());
            }
        }

        /// <summary>
        /// Load plugins from a search path.
        /// </summary>
        /// <param name="path">Where the plugins are located. Everything in a plugins subdirectory is loaded.</param>
        /// <returns>All plugins directly in a plugins subdirectory of the provided path.</returns>
        public IEnumerable<IReaderModelPlugin> GetPlugins(string path)
        {
            var pluginManager = PluginManagerFactory.OfType<IReaderModelPlugin>();

            try
            {
                pluginManager.InternalErrorEvent +=pluginManager_InternalErrorEvent;

                // A null or empty path loads from the assembly location instead of a given
                // directory.
                if(string.IsNullOrEmpty(path))
                {
                    pluginManager.LoadPluginsFromAssemblyLocation(ReaderPluginAssemblySearchPattern, true);    
                }
                else
                {
                    pluginManager.LoadPlugins(path, ReaderPluginAssemblySearchPattern, true);    
                }

                // A null result from the lookup produces an empty list below.
                var plugins = pluginManager.GetPlugins("SoftMaxProPlugin", "SoftMaxPro.ReaderModelPlugin");
                if (plugins != null)
                {
                    var instances = new Collection<IReaderModelPlugin>();
                    foreach (var plugin in plugins)
                    {
                        var instance = plugin.CreatePluginInstance();
                        // Plugins whose instance creation returns null are left out.
                        if (instance != null)
                        {
                            instances.Add(instance);
                        }
                    }

                    return instances;
                }
                return new List<IReaderModelPlugin>();
            }
            finally
            {
                // Runs in finally so the handler is detached even when loading throws.
                pluginManager.InternalErrorEvent -= pluginManager_InternalErrorEvent;
            }
        }
    }
}
