/*
 * Wraps the plugin manager for GxP plugins: it lists the loaded ISoftMaxProGxP plugins under one
 * of two fixed keys and loads either plugin kind on request. Listing keeps only plugins whose
 * concrete type name matches one of two exact strings. As a side effect, listing copies the
 * database-based plugin's subtitle into the application settings. The four load methods make the
 * same PluginManager.LoadPlugin call and differ only in which SoftMaxPlugin value they pass.
 */
using System;
using System.Collections.Generic;
using GALRARIX.PluginManager;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.ApplicationController.Licensing.Access
{
    internal class PluginManagerGxpPluginAccess : IGxpPluginAccess
    {
        public Dictionary<string, string> GetAvailableGxPPlugins()
        {
            var pluginDictionary = GetAvailablePlugins();
            var smpPluginDictionary = new Dictionary<string, string>();

            foreach (var keyValuePair in pluginDictionary)
            {
                // Entries that don't implement ISoftMaxProGxP give null from the as-cast and are
                // skipped.
                var softMaxProGxP = keyValuePair.Value as ISoftMaxProGxP;
                if (softMaxProGxP != null)
                {
                    var key = string.Empty;
                    var instanceType = softMaxProGxP.GetType().ToString();

                    // The full runtime type name must match exactly; a plugin of any other type
                    // leaves key empty and is not listed.
                    if (instanceType == "GALRARIX.SoftMaxProGxP.SoftMaxProGxP")
                    {
                        key = SoftMaxPlugin.GxPDatabaseBased.ToString();
                        ApplicationSettingsHelper.ApplicationSubtitle = softMaxProGxP.ApplicationSubTitle; 
                    }
                    if (instanceType == "GALRARIX.SoftMaxProNoGxP.SoftMaxProNoGxP")
                    {
                        key = SoftMaxPlugin.GxPDefault.ToString();
                    }

                    if (!String.IsNullOrEmpty(key))
                    {
                        // Keys are fixed enum names, so a second plugin of the same listed type
                        // would make Add throw.
                        smpPluginDictionary.Add(key, softMaxProGxP.PluginName); 
                    }
                    
                }
            }

            return smpPluginDictionary;
        }

        public bool TryToLoadGxPDatabaseBasedPlugin()
        {
            // Returns the plugin manager's load result; SelectDatabaseBasedPlugin below makes the
            // identical call.
            return PluginManager.LoadPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin, SoftMaxPlugin.GxPDatabaseBased);
        }

        public bool TryToLoadDefaultGxPPlugin()
        {
            return PluginManager.LoadPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin, SoftMaxPlugin.GxPDefault);
        }

        public bool SelectDatabaseBasedPlugin()
        {
            return PluginManager.LoadPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin, SoftMaxPlugin.GxPDatabaseBased);
        }

        public bool SelectDefaultPlugin()
        {
            return PluginManager.LoadPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin, SoftMaxPlugin.GxPDefault);
        }

        private Dictionary<string, object> GetAvailablePlugins()
        {
            return PluginManager.GetAvailablePlugins<ISoftMaxProGxP>(PluginManager.GxPPlugin);
        }

    }
}
