/*
 * Exposes plugins of a requested type as deferred factories, delegating lookup to the plugin
 * manager for that type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRARIX.PluginsFrameworkManager;
using SoftMaxPro.Services;

namespace SoftMaxPro.ViewController.Services
{
    class SmpPluginService : IPlugins
    {
        /// <summary>
        /// Each overload filters at a different level: none, by metadata, or by metadata and
        /// category.
        /// </summary>
        public IEnumerable<Func<T>> GetPlugins<T>() where T : class
        {
            // The factory query runs now, but the projection is lazy and each delegate is bound to
            // its factory's CreatePluginInstance, so no instance exists until the caller invokes
            // it.
            return PluginManagerFactory.OfType<T>().GetPlugins().Select(factory => new Func<T>(factory.CreatePluginInstance));
        }

        public IEnumerable<Func<T>> GetPlugins<T>(string pluginMetadata) where T : class
        {
            return PluginManagerFactory.OfType<T>().GetPlugins(pluginMetadata).Select(factory => new Func<T>(factory.CreatePluginInstance));
        }

        public IEnumerable<Func<T>> GetPlugins<T>(string pluginMetadata, string pluginCategory) where T : class
        {
            return PluginManagerFactory.OfType<T>().GetPlugins(pluginMetadata, pluginCategory).Select(factory => new Func<T>(factory.CreatePluginInstance));
        }
    }
}
