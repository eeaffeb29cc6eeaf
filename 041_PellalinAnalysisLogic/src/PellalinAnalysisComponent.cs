/*
 * Sets up the analysis application's subsystems and owns the remote image engine built from them.
 * Initialize runs its steps in a fixed order, each through _TryInitialize, so a failing step is
 * logged at debug level and later steps still run. The imaging plugin step loads the device
 * configuration once per process and loads the configured processing server plugin. That server,
 * null if loading failed, goes to the new RemoteImageEngine, which Dispose later releases.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Media;
using System.Diagnostics.CodeAnalysis;

using BelleRo.Utilities;
using BelleRo.FileEngine;
using BelleRo.StatusOutput;
using BelleRo.Measurement;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Image;
using BelleRo.PersistentStorage;
using BelleRo.CacheManager;
using BelleRo.Globals;
using GALRARIX.PluginsFrameworkManager;
using GALRARIX.ImagingDeviceInterface;
using GALRARIX.CommonComponents.Logging;

namespace Pellalin.Analysis.Logic
{
    [Export(typeof(ILogicComponent))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PellalinAnalysisComponent : IDisposable
    {
        /// <summary>
        /// Created as the last Initialize step; stays null before Initialize or if that step
        /// throws, and Dispose releases and clears it.
        /// </summary>
        private RemoteImageEngine _remoteImageEngine;

        private static string s_miniMaxApplicationDataFolder;
        /// <summary>
        /// Process-wide flag: once any instance loads the device configuration, _LoadConfig skips
        /// loading; it stays false if the load throws, so the next call retries.
        /// </summary>
        private static bool s_configLoaded;
        private PellalinDeviceConfig _deviceConfig;

        private bool _alreadyDisposed;


        [SuppressMessage("Microsoft.Design", "CA1031:Only catching to log all errors")]
        private void _TryInitialize(string message, Action action)
        {
            try
            {
                action();
            }
            catch (Exception loadException)
            {
                // we don't want to crash (or explode), so we log and carry on.
                LoggerFactory.Logger.Debug(message, loadException);
            }
        }

        /// <summary>
        /// Initialize subsystems including acquisition, analysis and export.
        /// </summary>
        /// <param name="container">MEF container</param>
        /// <param name="acquisitionPluginName"></param>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Plugin")]
        public void Initialize(ExportProvider container, string acquisitionPluginName)
        {
            _TryInitialize("Error initializing ImageIO", () => ImageIO.Initialize());

            _TryInitialize("Error initializing Cache", () => Cache.Initialize());
            // Set whether or not Cache.Initialize succeeded.
            Cache.MaximumMemoryUsageLimitMB = 250;

            _TryInitialize("Error initializing TransformCatalog", () => TransformCatalog.Catalog.Initialize(container, ExceptionReporter.Reporter));

            _TryInitialize("Error initializing Database", () => DatabaseModule.Initialize(container));

            _TryInitialize("Error setting measurement colors", SetMeasurementColors);

            // Stays null if plugin loading throws or finds no plugin, and the engine below is then
            // built with a null server.
            IImageProcessingServer server = null;
            _TryInitialize("Error initializing imaging plugins", () => { server = _InitializeImagingPlugins(); });

            // Static setting, assigned before the provider is created in the next step.
            AcquisitionDeviceProvider.PluginToBeUsed = acquisitionPluginName;
            _TryInitialize("Error initializing remote image engine",
                           () => { _remoteImageEngine = new RemoteImageEngine(server, new AcquisitionDeviceProvider()); });
        }

        public static string MiniMaxApplicationDataFolder
        {
            get
            {
                // The first read looks the directory up and caches it; if the lookup yields null,
                // it is repeated on the next read.
                return s_miniMaxApplicationDataFolder
                       ?? (s_miniMaxApplicationDataFolder =
                           global::SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData.SmmDirectoryFinder.Get().MiniMaxDirectory);
            }
            internal set
            {
                s_miniMaxApplicationDataFolder = value;
            }
        }

        public static void SetMeasurementColors()
        {
            // Alpha 153 of 255 makes the object color 60% opaque.
            var objectColor = new Color
                                {
                                    A = 153,
                                    R = 227,
                                    G = 0,
                                    B = 255,
                                };

            // Keeps the current Holes and SelectedObject values and passes a blue color with alpha
            // 170, about 67% opaque, as the last argument.
            FeatureColor.SetObjectColors(objectColor, FeatureColor.Holes, FeatureColor.SelectedObject,
                                         new Color
                                             {
                                                 A = 170,
                                                 R = 55,
                                                 G = 55,
                                                 B = 224
                                             });
        }

        private void _LoadConfig()
        {
            if (!s_configLoaded)
            {
                // Load fills _deviceConfig through ref; the flag is set only after Load returns
                // without throwing.
                DeviceConfigSerializer.Load(ProjectConfigFile.GetConfigFile().GetConfigPath(), ref _deviceConfig);

                s_configLoaded = true;
            }
        }


        private IImageProcessingServer _InitializeImagingPlugins()
        {
            _LoadConfig();

            var pluginDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (pluginDirectory != null)
            {
                // The configured device path is taken relative to this assembly's folder; under
                // Path.Combine, an absolute path in the config replaces the folder.
                string fullDirPath = Path.Combine(pluginDirectory, _deviceConfig.ImagingDevice.Path);
                var plugins = PluginManagerFactory.OfType<IImageProcessingServer>()
                    .LoadPlugins(_deviceConfig.ImagingDevice.DeviceName, fullDirPath, "*.dll", false);
                // Select is lazy, so FirstOrDefault creates an instance only from the first plugin
                // and returns null when none was loaded.
                var imagings = plugins.Select((i) => i.CreatePluginInstance());
                var imaging = imagings.FirstOrDefault();

                return imaging;
            }
            // Reached when Path.GetDirectoryName yields null for the assembly location.
            return null;
        }
        

        #region IDisposable


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // The guard makes repeated Dispose calls no-ops; the engine is released only on the
            // Dispose() path, not when isDisposing is false.
            if (_alreadyDisposed)
            {
                return;
            }

            if (isDisposing && _remoteImageEngine != null)
            {
                _remoteImageEngine.Dispose();
                _remoteImageEngine = null;
            }

            _alreadyDisposed = true;
        }

        #endregion
    }
}
