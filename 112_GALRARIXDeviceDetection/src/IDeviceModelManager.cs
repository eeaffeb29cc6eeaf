/*
 * Describes a source of device models: supported names and descriptors, creation of a model by
 * name, and details of the loaded plugins.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GALRARIX.DeviceInterface;

namespace GALRARIX.DeviceDetection
{
    /// <summary>
    /// Public interface for reader factory
    /// </summary>
    public interface IDeviceModelManager
    {
        IEnumerable<string> DeviceNames { get; }

        IEnumerable<IInstrumentDescriptor> DeviceDescriptors { get; }

        IDeviceModel NewDeviceModel(string modelName);

        Collection<AvailablePlugins> GetPluginData();
    }
}
