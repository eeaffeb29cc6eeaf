using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GALRARIX.PluginsFrameworkManager;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Determines how to connect to plugins and provides a device of the correct type.
    /// </summary>
    /// <typeparam name="T">The type of the device to get.</typeparam>
    class PluginDeviceConnector<T> : IPluginDeviceConnector<T> where T : class
    {
        public static bool GetPluginDevice(out T outValue, string deviceName, string devicePath)
        {
            outValue = null;

            // The resolver is attached only while plug-ins load and is always removed in finally.
            // It lets plug-in references bind to assemblies that are already loaded.
            AppDomain.CurrentDomain.AssemblyResolve += currentDomain_AssemblyResolve;
            try
            {
                var executingPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string pluginPath = executingPath;

                if (!String.IsNullOrEmpty(devicePath))
                {
                    // A relative device path is taken relative to this assembly's folder, not the
                    // working directory. A null or empty path means that folder itself.
                    pluginPath = Path.IsPathRooted(devicePath) ? devicePath : Path.Combine(executingPath, devicePath);
                }

                // Select is deferred, so each Any and FirstOrDefault below enumerates again and
                // can create another plug-in instance.
                var devices = PluginManagerFactory.OfType<T>().LoadPlugins(deviceName, pluginPath, "*", false)
                .Select(a => a.CreatePluginInstance());
                
                // No matching plug-in is an exception, while a first instance that is null returns
                // false.
                if (!devices.Any()) 
                    throw new PluginLoadException(Properties.Resources.PadadigmImagingController_errormessage);
                if(devices != null) outValue = devices.FirstOrDefault();
                if (outValue == null) return false;
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= currentDomain_AssemblyResolve;
            }
            return true; 
        }

        /// <summary>
        /// Gets the image service device.
        /// </summary>
        /// <param name="deviceName">Name of the device.</param>
        /// <returns>An IImageServiceDevice</returns>
        public bool GetImageServiceDevice(out T outValue, string deviceName)
        {
            return GetPluginDevice(out outValue, deviceName, LMBPlugInSettings.Default.ImageServicePluginRelativePath);
        }
        
        /// <summary>
        /// Resolve reference to MM7 assemblies, etc.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Assembly currentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var currentDomain = AppDomain.CurrentDomain;
            var assemblies = currentDomain.GetAssemblies();
            // Only an exact full-name match among loaded assemblies resolves. Otherwise this
            // returns null and the load fails as usual.
            return assemblies.FirstOrDefault(it => it.FullName == args.Name);
        }
    }
}
