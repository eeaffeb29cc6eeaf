/*
 * Finds the plugin factories registered for a device name and creates an instance from the first
 * one, returning null when none is registered.
 */
using System.Linq;
using GALRARIX.PluginsFrameworkManager;

namespace SoftMaxPro.ViewController.ExternalDataSupport
{
    public class PluginManagerUtility : IPluginManagerUtility
    {
        public static IPluginManagerUtility Generate()
        {
            return new PluginManagerUtility();
        }

        private PluginManagerUtility()
        {
        }

        public T GetFirstPlugin<T>(string deviceName) where T : class
        {
            // FirstOrDefault takes only the first factory in the order the manager returns them;
            // any other factories for the same device are ignored.
            IPluginFactory<T> plugin = PluginManagerFactory.OfType<T>().GetPlugins(deviceName).FirstOrDefault();
            if (plugin == null)
                return default(T);

            return plugin.CreatePluginInstance();
        }
    }

}
