/*
 * Finds and creates the reader-class factory plugins registered under an instrument's name. The
 * plugin manager is created and loaded on first use and kept for later calls. Each GetReaderClasse
 * call attaches a handler that logs loader errors and activates every matching plugin. Plugins
 * whose activation throws are dropped, and the handler is detached in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using GALRARIX.PluginsFrameworkManager;
using SoftMaxPro.MultiModeReadersInterfaces;
using SoftMaxPro.MultiModeReaderModel;
using GALRARIX.DeviceInterface;

namespace SoftMaxProReader.MultiModeReaderModel
{
    internal class ReaderClasses : IReaderClasses
    {
        /// <summary>
        /// Stays null until the first GetReaderClasse call; a non-null value marks loading as done,
        /// so it runs once per instance.
        /// </summary>
        private IPluginsManager<IReaderClassesFactory> _pluginManager;

        private void Initialize()
        {
            if (null != _pluginManager)
            {
                return;
            }

            _pluginManager = PluginManagerFactory.OfType<IReaderClassesFactory>();
            _pluginManager.LoadPluginsFromAssemblyLocation("*SoftMaxPro*", false);
        }

        private static IReaderClassesFactory ActivateDevice(IPluginFactory<IReaderClassesFactory> pluginActivator)
        {
            try
            {
                return pluginActivator.CreatePluginInstance();
            }
            catch (Exception ex)
            {
                // A failing plugin is logged with this method's identity and yields null, which
                // the caller skips instead of aborting the whole lookup.
                ex.LogMethodError(System.Reflection.MethodInfo.GetCurrentMethod());
                return null;
            }
        }

        private void pluginManager_InternalErrorEvent(object sender, ErrorEventArgs args)
        {
            string message = string.Format(CultureInfo.CurrentCulture, LogMessageResources.ErrorPluginFrameworkLoadComponents, args.GetException());
            LoggerHelper.Error(message);
        }

        public IEnumerable<IReaderClassesFactory> GetReaderClasse(IInstrumentDescriptor readerDevice)
        {
            Initialize();

            try
            {
                _pluginManager.InternalErrorEvent += pluginManager_InternalErrorEvent;

                // Plugins are selected by the instrument descriptor's name.
                IEnumerable<IPluginFactory<IReaderClassesFactory>> devicePlugins = _pluginManager.GetPlugins(readerDevice.GetName());
                // Activation fills a concrete collection before returning, so every plugin error
                // is raised while the handler is still attached.
                Collection<IReaderClassesFactory> devices = new Collection<IReaderClassesFactory>();               

                foreach (IPluginFactory<IReaderClassesFactory> plugin in devicePlugins)
                {
                    IReaderClassesFactory device = ActivateDevice(plugin);
                    if (device != null)
                    {
                        devices.Add(device);                        
                    }
                }

                return devices;
            }
            finally
            {
                // Detaching here stops repeated calls from stacking duplicate handlers on the
                // long-lived manager.
                _pluginManager.InternalErrorEvent -= pluginManager_InternalErrorEvent;
            }
        }
    }
}
