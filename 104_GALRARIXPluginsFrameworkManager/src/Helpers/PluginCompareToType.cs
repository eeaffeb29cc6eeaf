/*
 * Matches a factory whose return type is assignable to T, so derived and implementing types match
 * too; null never matches.
 */
namespace GALRARIX.PluginsFrameworkManager.Helpers
{
    internal class PluginCompareToType<T> : IPluginCompare<T> where T : class
    {
        public virtual bool Compare(IPluginFactoryWithAssembly<T> source)
        {
            return (source != null) && typeof(T).IsAssignableFrom(source.PluginFactoryReturnType);
        }
    }
}
