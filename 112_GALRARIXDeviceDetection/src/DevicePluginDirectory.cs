/*
 * Supplies one plugin directory, given at construction, as a one-item directory list for the
 * plugin-based model manager.
 */
using System.Collections.ObjectModel;

namespace GALRARIX.DeviceDetection
{
    public class DevicePluginDirectory : IPluginDirectoryListSource
    {
        readonly string _directory;

        public DevicePluginDirectory(string directory)
        {
            _directory = directory;
        }

        public Collection<string> GetPluginDirectoryList()
        {
            return new Collection<string>() {_directory};
        }
    }
}
