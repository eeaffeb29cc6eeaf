/*
 * Exposes the internal plugin-based model manager to callers as an IDeviceModelManager built from
 * a directory source.
 */
namespace GALRARIX.DeviceDetection
{
    public static class PluginBasedDeviceModelManagerFactory
    {
        public static IDeviceModelManager Build(IPluginDirectoryListSource source)
        {
            return new PluginBasedDeviceModelManager(source);
        }

    }


}
