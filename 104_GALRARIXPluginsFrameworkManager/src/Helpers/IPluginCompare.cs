/*
 * Filter that decides whether a discovered plugin factory is kept.
 */
namespace GALRARIX.PluginsFrameworkManager.Helpers
{
    internal interface IPluginCompare<in T> where T:class
    {
        bool Compare(IPluginFactoryWithAssembly<T> source);
    }
}
