/*
 * Builds, at construction, a map from each reader-model descriptor to the plugin that supports it,
 * asking a provider for the plugins in each directory the directory source lists. Names,
 * descriptors and plugin data are all read from that map, and NewDeviceModel finds a descriptor by
 * name and asks its plugin to generate the model. When several plugins claim the same model name,
 * the one loaded first keeps it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GALRARIX.DeviceInterface;
using System.Linq;

namespace GALRARIX.DeviceDetection
{
    internal class PluginBasedDeviceModelManager : IDeviceModelManager
    {
        /// <summary>
        /// Keys are descriptor objects; uniqueness by model name is enforced by
        /// InitializeReaderPluginsMap, not by the dictionary's key equality.
        /// </summary>
        readonly Dictionary<IInstrumentDescriptor, IReaderModelPlugin> _plugins;

        public PluginBasedDeviceModelManager(IPluginDirectoryListSource pluginDirectoryListSource, IReaderModelPluginsProvider pluginProvider)
        {
            if (pluginDirectoryListSource == null) throw new ArgumentNullException("pluginDirectoryListSource");
            if (pluginProvider == null) throw new ArgumentNullException("pluginProvider");

            _plugins = new Dictionary<IInstrumentDescriptor, IReaderModelPlugin>();
            // The map is filled once here and not reloaded later.
            InitializeReaderPluginsMap(pluginDirectoryListSource, pluginProvider);
        }

        public PluginBasedDeviceModelManager(IPluginDirectoryListSource pluginDirectoryListSource)
            : this(pluginDirectoryListSource, new ReaderModelPluginsProvider())
        {
        }
        
        public IEnumerable<string> DeviceNames
        {
            get { return _plugins.Keys.Select(key => key.GetName()); }
        }

        public IEnumerable<IInstrumentDescriptor> DeviceDescriptors
        {
            get { return _plugins.Keys; }
        }

        public Collection<AvailablePlugins> GetPluginData()
        {
            return new Collection<AvailablePlugins>(
            _plugins.Select(kvp => { 
                // Version data comes from the assembly that defines the plugin's runtime type, so
                // AssemblyVersion and DeviceVersion get the same value; Error and Loaded are fixed
                // because only loaded plugins reach the map.
                var readerAssembly = kvp.Value.GetType().Assembly;
                var assemblyName = readerAssembly.GetName();

                return new AvailablePlugins()
                    {
                        AssemblyVersion = assemblyName.Version.ToString(),
                        NameAndLocation = readerAssembly.Location,
                        BaseName = kvp.Key.GetName(),
                        DeviceVersion = readerAssembly.GetName().Version.ToString(),
                        Error=string.Empty,
                        Loaded = true,
                    };
                }).ToList());
        }

        public IDeviceModel NewDeviceModel(string modelName)
        {
            // With no matching name, FirstOrDefault returns the default pair with null key and
            // value, which the check below detects, so an unknown name yields null.
            var plugin = _plugins.FirstOrDefault(kvp => kvp.Key.GetName() == modelName);

            if (!plugin.Equals(new KeyValuePair<IInstrumentDescriptor, IReaderModelPlugin>()))
            {
                return plugin.Value.GenerateReaderModelBase(plugin.Key);   
            }
            
            return null;
        }

        private void InitializeReaderPluginsMap(IPluginDirectoryListSource pluginDirectoryListSource, IReaderModelPluginsProvider readerModelPluginProvider)
        {
            foreach (var pluginDirectory in pluginDirectoryListSource.GetPluginDirectoryList())
            {
                foreach (var plugin in readerModelPluginProvider.GetPlugins(pluginDirectory))
                {
                    foreach (var model in plugin.GetSupportedReaderModels())
                    {
                        // Linear scan by name: if two plugins both list a model named "X", the
                        // second plugin's "X" is skipped.
                        if (_plugins.All(kvp => kvp.Key.GetName() != model.GetName()))
                        {
                            _plugins.Add(model, plugin);
                        }
                    }
                }
            }
        }
    }
}
