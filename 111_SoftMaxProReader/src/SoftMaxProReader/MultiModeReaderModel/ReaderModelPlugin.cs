/*
 * Works out which instrument models can be served and builds reader models for them. On first use
 * it loads the reader-device plugins registered under a fixed category name, creates one instance
 * of each and records the factory that made it. For each instance it then loads the
 * instrument-descriptor plugins registered under that device's unique name, and maps every
 * descriptor it creates to that device's factory. GetSupportedReaderModels exposes those
 * descriptors, and GenerateReaderModelBase uses the mapped factory to create a fresh device for a
 * chosen descriptor and wraps both in a ReaderModelImp.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using GALRARIX.DeviceInterface;
using SoftMaxPro.MultiModeReadersInterfaces;
using GALRARIX.PluginsFrameworkManager;
using SoftMaxPro.MultiModeReaderModel;

namespace SoftMaxProReader.MultiModeReaderModel
{
    /// <summary>
    /// DeviceList
    /// </summary>
    class ReaderModelPlugin : IReaderModelPlugin
    {
        /// <summary>
        /// Maps each discovery-time device instance to the factory that produced it; those
        /// instances serve only as lookup keys.
        /// </summary>
        private Dictionary<IReaderDevice, IPluginFactory<IReaderDevice>> _readerDeviceActivators;
        /// <summary>
        /// Maps each supported instrument descriptor to its device's factory; its keys are what
        /// GetSupportedReaderModels returns.
        /// </summary>
        private Dictionary<IInstrumentDescriptor, IPluginFactory<IReaderDevice>> _instrumentActivators;
        private List<IReaderDevice> _readDevices;

        internal static IReaderModelPlugin GenerateReaderModelPlugin()
        {
            return new ReaderModelPlugin();
        }

        private ReaderModelPlugin()
        {
            _readerDeviceActivators = new Dictionary<IReaderDevice, IPluginFactory<IReaderDevice>>();
            _instrumentActivators = new Dictionary<IInstrumentDescriptor, IPluginFactory<IReaderDevice>>();
        }    

        private void Initialize()
        {
            // This is the run-once guard. _readDevices is assigned inside the try, so if loading
            // throws before that point, the next call tries again.
            if (null != _readDevices)
            {
                return;
            }

            IPluginsManager<IReaderDevice> pluginManager = PluginManagerFactory.OfType<IReaderDevice>();
            try
            {
                pluginManager.InternalErrorEvent += pluginManager_InternalErrorEvent;
                pluginManager.LoadPluginsFromAssemblyLocation("*SoftMaxPro*", false);
                IEnumerable<IPluginFactory<IReaderDevice>> readerDevicePlugins = pluginManager.GetPlugins("MultiModeReader.ReaderDevice");  //added as plugin metadata
                _readDevices = new List<IReaderDevice>();               

                foreach (IPluginFactory<IReaderDevice> plugin in readerDevicePlugins)
                {
                    ActivateDevice(plugin, ref _readDevices, ref _readerDeviceActivators);
                }
            }
            finally
            {
                pluginManager.InternalErrorEvent -= pluginManager_InternalErrorEvent;
            }

            // Descriptor matching runs only after every device is activated, because it looks up
            // each device's factory in _readerDeviceActivators.
            ProcessDevices();
        }

        /// <summary>
        /// Creates the plugin instance and uses it as the key; a null instance or an already
        /// present key adds nothing, and an exception is logged and swallowed so one bad plugin
        /// does not stop the rest.
        /// </summary>
        private static void AddToDictionary<T, V>(IPluginFactory<T> pluginActivator, V valueToAdd, ref Dictionary<T, V> listtoAdd) where T : class
        {
            try
            {

                T device = pluginActivator.CreatePluginInstance();
                if (device == null)
                {
                    return;
                }
                else
                {
                    if (!listtoAdd.ContainsKey(device))
                    {
                        listtoAdd.Add(device, valueToAdd);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.LogMethodError(MethodInfo.GetCurrentMethod());
            }
        }

        /// <summary>
        /// A created device is always appended to the list, but for equal keys only the first
        /// factory is kept in the map.
        /// </summary>
        private static void ActivateDevice<T>(IPluginFactory<T> pluginActivator, ref List<T> listtoAdd, ref Dictionary<T, IPluginFactory<T>> instrumentActivators) where T : class
        {
            try
            {
                T device = pluginActivator.CreatePluginInstance();
                if (device != null)
                {
                    listtoAdd.Add(device);
                    if (!instrumentActivators.ContainsKey(device))
                    {
                        instrumentActivators.Add(device, pluginActivator);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.LogMethodError(MethodInfo.GetCurrentMethod());
            }
        }

        private void pluginManager_InternalErrorEvent(object sender, ErrorEventArgs args)
        {
            string message = string.Format(CultureInfo.CurrentCulture, LogMessageResources.ErrorPluginFrameworkLoadComponents, args.GetException());
            LoggerHelper.Error(message);
        }

        public System.Collections.Generic.ICollection<IInstrumentDescriptor> GetSupportedReaderModels()
        {
            Initialize();
            // The returned collection is the dictionary's live key view, not a copy.
            return _instrumentActivators.Keys;
        }

        private void ProcessDevices()
        {
            foreach (IReaderDevice readerDeviceIterator in _readDevices)
            {
                ProcessDevice(readerDeviceIterator);
            }
        }

        private void ProcessDevice(IReaderDevice readerDevice)
        {
            string uniqueName = readerDevice.GetUniqueName();
            IPluginsManager<IInstrumentDescriptor> pluginManager = PluginManagerFactory.OfType<IInstrumentDescriptor>();
            try
            {
                pluginManager.InternalErrorEvent += pluginManager_InternalErrorEvent;
                pluginManager.LoadPluginsFromAssemblyLocation("*SoftMaxPro*", false);
                IEnumerable<IPluginFactory<IInstrumentDescriptor>> instrumentPlugin = pluginManager.GetPlugins(uniqueName);

                foreach (IPluginFactory<IInstrumentDescriptor> plugin in instrumentPlugin)
                {
                    IPluginFactory<IReaderDevice> readerDeviceActivator = null;

                    // Every descriptor plugin found for this device is mapped to the same device
                    // factory.
                    if (_readerDeviceActivators.ContainsKey(readerDevice))
                    {
                        readerDeviceActivator = _readerDeviceActivators[readerDevice];
                        AddToDictionary(plugin, readerDeviceActivator, ref _instrumentActivators);
                    }
                }
            }
            finally
            {
                pluginManager.InternalErrorEvent -= pluginManager_InternalErrorEvent;
            }

            return;
        }

        public IDeviceModel GenerateReaderModelBase(IInstrumentDescriptor instrumentDescriptor)
        {
            Initialize();
            IPluginFactory<IReaderDevice> activator;
            if (!_instrumentActivators.TryGetValue(instrumentDescriptor, out activator))
            {
                return null;
            }

            // A new device is created for each call rather than reusing the discovery instance, so
            // each model has its own device.
            IReaderDevice readerDevice = activator.CreatePluginInstance();
            if (readerDevice == null)
            {
                // Unknown descriptors and null devices give null rather than an exception, so
                // GenerateReadModel never receives null arguments from here.
                return null;
            }

            return ReaderModelImp.GenerateReadModel(readerDevice, instrumentDescriptor);
        }
    }
}
