/*
 * Loads accessor-dictionary plugins and gathers their reader accessors into one static dictionary
 * keyed by accessor name. UpdateSMPAccessors is the public entry point. It passes an empty path,
 * so plugins matching "*Plugin" are loaded from the assembly location. For each plugin instance,
 * only accessors whose names are not yet in the dictionary are taken. Their names are registered
 * with the document manager as numerical well attributes, and then they are added, so repeated
 * calls add only new names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.PluginsFrameworkManager;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ViewController
{
    public static class AccessorDictionaryHelper
    {
        private static volatile Dictionary<string, IReaderAccessor> s_accessors =
            new Dictionary<string, IReaderAccessor>();

        private static void UpdateAccessors(string path, string pattern)
        {
            IPluginsManager<IAccessorDictionary> pluginsManager = PluginManagerFactory.OfType<IAccessorDictionary>();
            // A null or empty path searches the assembly location; any other path is searched
            // directly with the same pattern.
            if (string.IsNullOrEmpty(path))
            {
                pluginsManager.LoadPluginsFromAssemblyLocation(pattern, false);
            }
            else
            {
                pluginsManager.LoadPlugins(path, pattern, false);
            }

            // Only factories whose Category equals this exact string are used; other plugins the
            // manager loaded are ignored.
            IEnumerable<IPluginFactory<IAccessorDictionary>> allPlugins = pluginsManager.GetPlugins()
                .Where(p => p.Category == "SoftMaxPro.AccessorDictionary");

            foreach (var plugin in allPlugins)
            {
                try
                {
                    if (plugin != null)
                    {
                        IAccessorDictionary accessorDictionary = plugin.CreatePluginInstance();
                        if (accessorDictionary != null)
                        {
                            // ToList fixes the filtered set before the loop below adds to
                            // s_accessors, so the name check sees the dictionary as it was before
                            // this plugin.
                            var newAccessors =
                                accessorDictionary.AvailableAccessors.Where(
                                    accessor => !s_accessors.ContainsKey(accessor.AccessorName)).ToList();
                            DocumentModelWrapper.DocumentManager.AddNumericalWellAttributes(newAccessors.Select(accessor => accessor.AccessorName).ToList());
                            foreach (var accessor in newAccessors)
                            {
                                s_accessors.Add(accessor.AccessorName, accessor);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure in one plugin is logged, and the loop continues with the next
                    // plugin.
                    LoggerFactory.Logger.Error("LoadAccessor exception" + ex);
                }
            }
        }

        public static void UpdateSMPAccessors()
        {
            UpdateAccessors(string.Empty, "*Plugin");
        }

    }
}
