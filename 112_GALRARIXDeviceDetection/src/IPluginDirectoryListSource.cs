/*
 * Supplies the directories searched for reader-model plugins.
 */
using System.Collections.ObjectModel;

namespace GALRARIX.DeviceDetection
{
    public interface IPluginDirectoryListSource
    {
        Collection<string> GetPluginDirectoryList();
    }
}
