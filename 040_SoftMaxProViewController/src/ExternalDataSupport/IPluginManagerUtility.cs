/*
 * Contract returning the first plugin of class type T for a device name.
 */
namespace SoftMaxPro.ViewController.ExternalDataSupport
{
    public interface IPluginManagerUtility
    {
        T GetFirstPlugin<T>(string deviceName) where T : class;
    }
}
