using System;
using System.Collections.Generic;
using System.IO;

namespace GALRARIX.PluginsFrameworkManager
{
    /// <summary>
    /// Plugins Manager interface
    /// </summary>
    public interface IPluginsManager<out T>
        where T : class
    {
        /// <summary>
        /// Internal plugin error event
        /// </summary>
        event EventHandler<ErrorEventArgs> InternalErrorEvent;

        /// <summary>
        /// Loads all plugins that implement IPlugin and which can be found via the plugin 
        /// search characteristics given the information provided in <see cref="PluginLoadArgs"/>
        /// </summary>        
        IEnumerable<IPluginFactory<T>> LoadPlugins(PluginLoadArgs pluginLoadArgs);

        /// <summary>
        /// Loads all plugins that implement IPlugin and which can be found on the specified path
        /// </summary>
        /// <param name="path">The path to search. If ommited, searches on the calling assembly path.</param>
        /// <param name="namePattern">Filter for the name of the assemblies to search. Default is *.*</param>
        /// <param name="searchRecursive">True, if subfolder search is desired. False for current folder.</param>
        IEnumerable<IPluginFactory<T>> LoadPlugins(string path, string namePattern, bool searchRecursive = false);

        /// <summary>
        /// Loads all plugins that implement IPlugin and which can be found on the specified path,
        /// filtered by the provided plugin category
        /// </summary>
        /// <param name="pluginCategory">The plugin category.</param>
        /// <param name="path">The path to search. If ommited, searches on the calling assembly path.</param>
        /// <param name="namePattern">Filter for the name of the assemblies to search. Default is *.*</param>
        /// <param name="searchRecursive">True, if subfolder search is desired. False for current folder.</param>
        IEnumerable<IPluginFactory<T>> LoadPlugins(string pluginCategory, string path, string namePattern, bool searchRecursive = false);

        /// <summary>
        /// Loads all plugins that implement IPlugin and which can be found on the calling assembly path
        /// </summary>
        /// <param name="namePattern">Filter for the name of the assemblies to search. Default is *.*</param>
        /// <param name="searchRecursive">True, if subfolder search is desired. False for current folder.</param>
        IEnumerable<IPluginFactory<T>> LoadPluginsFromAssemblyLocation(string namePattern, bool searchRecursive = false);

        /// <summary>
        /// Gets all plugins. .NET Framework plugins are just located, not loaded
        /// </summary>
        /// <returns>All the plugins that implement IPlugin </returns>
        IEnumerable<IPluginFactory<T>> GetPlugins();

        /// <summary>
        /// Gets all the specified plugin for all plugins that match the given metadata
        /// </summary>
        /// <param name="pluginMetadata">The plugin metadata.</param> 
        /// <returns>All the plugins that match the specified metadata </returns>
        IEnumerable<IPluginFactory<T>> GetPlugins(string pluginMetadata);
                
        /// <summary>
        /// Gets all the plugins that match the given metadata and category
        /// </summary>
        /// <param name="pluginMetadata">Plugin Metadata.</param>
        /// <param name="pluginCategory">The plugin category.</param>
        /// <returns>All the plugins that match the specified parameters</returns> 
        IEnumerable<IPluginFactory<T>> GetPlugins(string pluginMetadata, string pluginCategory);        
    }
}
