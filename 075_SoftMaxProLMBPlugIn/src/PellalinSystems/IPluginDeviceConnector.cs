/*
 * Looks up a device by name, returning it through an out value and success as a bool.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal interface IPluginDeviceConnector<T>
    {
        bool GetImageServiceDevice(out T outValue, string deviceName);
    }
}
