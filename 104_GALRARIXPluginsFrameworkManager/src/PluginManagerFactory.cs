using GALRARIX.PluginsFrameworkManager.Helpers;

namespace GALRARIX.PluginsFrameworkManager
{
    /// <summary>
    /// Plugin manager factory.
    /// </summary>
    public static class PluginManagerFactory
    {
        /// <summary>
        /// One plugin store and one search cache are shared by every manager made here within the
        /// app domain.
        /// </summary>
        static PluginManagerFactory()
        {
            PluginFactoryCache = new PluginStore();
            AssemblySearchCache = new AssemblySearchCache();
        }

        /// <summary>
        /// A generic method to get an IPluginsManager.
        /// </summary>
        /// <typeparam name="T">The type of plugin manager you require.</typeparam>
        /// <returns>IPluginsManager</returns>
        public static IPluginsManager<T> OfType<T>() where T : class
        {
            // Each call returns a new manager over the same shared caches.
            return new PluginsManager<T>(PluginFactoryCache, AssemblySearchCache);
        }

        public static void ClearCache()
        {
            // Clears both shared caches, and every existing manager sees the result.
            PluginFactoryCache.ForgetAll();
            AssemblySearchCache.ForgetAll();
        }
        
        private static readonly IPluginStore PluginFactoryCache;
        private static readonly IAssemblySearchCache AssemblySearchCache;
    }
}
