using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GALRARIX.CommonComponents.Logging;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using GALRARIX.ImageAcquisitionInterface;
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.PluginsFrameworkManager;

namespace Pellalin.Analysis.Logic
{
    /// <summary>
    /// This class provides acquisition devices.  
    /// </summary>
    internal class AcquisitionDeviceProvider : IAcquisitionDeviceProvider
    {
        private PellalinDeviceConfig _deviceConfig;
        internal static string PluginToBeUsed = string.Empty;

        private void _LoadConfig()
        {
            if (_deviceConfig == null)
            {
                DeviceConfigSerializer.Load(ProjectConfigFile.GetConfigFile().GetConfigPath(), ref _deviceConfig);
            }
        }

        /// <summary>
        /// This member function is used to generate and return acquisition device instance.
        /// </summary>
        /// <returns>The plugin instance.</returns>
        public IImageAcquisitionInterface GetAcquisitionDevice()
        {
            try
            {
                _LoadConfig();
                // A non-empty PluginToBeUsed overrides the configured plugin path.
                var pluginToLoad = !string.IsNullOrEmpty(PluginToBeUsed) ? PluginToBeUsed : _deviceConfig.AcquisitionDevice.Path;       
                LoggerFactory.Logger.Debug("pluginToLoad " + pluginToLoad);

                // Plugin paths are resolved relative to the folder holding this assembly.
                var projectFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                if (projectFolder != null)
                {
                    var pluginFolder = Path.Combine(projectFolder, pluginToLoad);
                    //Loading only the acquisition plugin from folder.
                    var plugin = PluginManagerFactory.OfType<IImageAcquisitionInterface>().LoadPlugins(_deviceConfig.AcquisitionDevice.DeviceName, pluginFolder, "*.dll");
                    //Creating the instances of acquisition plugins loaded from the folder.
                    var pluginInstance = plugin.Select(i => i.CreatePluginInstance());
                    //Selecting the first acquisition plugin.
                    var pluginInstanceToReturn = pluginInstance.FirstOrDefault();
                    return pluginInstanceToReturn;
                }
                LoggerFactory.Logger.Debug(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "Error loading acquisition plugin {0}", pluginToLoad));
                return null;
            }
            catch (Exception ex)
            {
                // Any failure is reported as recoverable and then rethrown wrapped in the
                // application's startup failure exception.
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.RecoverableContinue);
                throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_AcquisitionComponentStartup, ex);
            }
        }

        /// <summary>
        /// This member function is used to retrieve the acquisition device for data acquisition from existing experiments.
        /// </summary>
        /// <returns>The plugin instance.</returns>
        public IImageAcquisitionInterface GetExistingExperimentAcquisitionDevice(IImageTagProcessor tagProcessor, ExperimentInfo experimentInfo)
        {
            return ExistingExperimentImageAcquisitionInterface.GetImageAcquisitionInterface(tagProcessor, experimentInfo);
        }
    }
}
