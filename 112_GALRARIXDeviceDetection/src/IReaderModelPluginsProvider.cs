using System.Collections.Generic;
using GALRARIX.DeviceInterface;

namespace GALRARIX.DeviceDetection
{
    interface IReaderModelPluginsProvider
    {
        /// <summary>
        /// Load reader model plugins
        /// </summary>
        /// <returns>The collection of instantiated plugin types</returns>
        IEnumerable<IReaderModelPlugin> GetPlugins(string pluginPath);
    }
}
