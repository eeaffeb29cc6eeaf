using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace GALRARIX.PluginsFrameworkManager.Helpers
{
    /// <summary>
    /// Stores factories grouped by exact return type, then by category. Reads share the lock and
    /// writes take it exclusively.
    /// </summary>
    internal class PluginStore : IPluginStore
    {
        public PluginStore()
        {
            _cache = new List<PluginCacheByType>();
            _lock = new ReaderWriterLockSlim();
        }

        /// <summary>
        /// Adds a factory to the cache
        /// </summary>
        /// <param name="factory">plugin factory with assembly.</param>
        public void AddPlugin(IPluginFactoryWithAssembly<object> factory)
        {
            WriteSafeOperation(() =>
                                   {
                                       Type pluginType = factory.PluginFactoryReturnType;
                                       // There is one entry per exact return type. Later factories
                                       // of that type join its category groups.
                                       var existing = _cache.FirstOrDefault(c => c.PlugInType == pluginType);

                                       if (existing == null)
                                           _cache.Add(new PluginCacheByType(factory));
                                       else
                                           existing.Add(factory);
                                   });
        }

        /// <summary>
        /// Retrieves all plugins of type T
        /// </summary>
        /// <typeparam name="T">The type of plugin sought.</typeparam>
        /// <returns>IEnumerable collection of PluginFactoryWithAssembly</returns>
        public IEnumerable<IPluginFactoryWithAssembly<T>> GetPluginsOf<T>() where T : class
        {
            // Every stored type assignable to T is included, so asking for a base type also
            // returns factories for derived types. ToList runs inside the lock so enumeration does
            // not outlive it.
            return ReadSafeOperation(() => (from c in _cache where typeof(T).IsAssignableFrom(c.PlugInType) from cat in c.Categories from f in cat.Factories select (IPluginFactoryWithAssembly<T>)f).ToList());
        }

        /// <summary>
        /// Retrieves all plugins of type T that are contained in the given assembly.
        /// </summary>
        /// <typeparam name="T">The type of plugin sought.</typeparam>
        /// <param name="assembly">The Assembly we are querying from.</param>
        /// <returns>IEnumerable collection of PluginFactoryWithAssembly</returns>
        public IEnumerable<IPluginFactoryWithAssembly<T>> GetPluginsByAssembly<T>(Assembly assembly) where T : class
        {
            // Filters only by assembly. OfType skips factories that cannot be used as T instead of
            // failing.
            return
                ReadSafeOperation(
                    () =>
                    (from c in _cache
                     from cat in c.Categories
                     from f in cat.Factories
                     where f.Assembly == assembly
                     select f).OfType<IPluginFactoryWithAssembly<T>>().ToList());
        }

        /// <summary>
        /// Forgets the current cache contents.
        /// </summary>
        public void ForgetAll()
        {
            WriteSafeOperation(() => _cache.Clear());
        }

        /// <summary>
        /// The lock is not recursive, so func must not call back into this store or the lock
        /// throws.
        /// </summary>
        private TOut ReadSafeOperation<TOut>(Func<TOut> func)
        {
            _lock.EnterReadLock();
            try
            {
                return func.Invoke();
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        /// <summary>
        /// The same rule applies here: action must not re-enter the store while the write lock is
        /// held.
        /// </summary>
        private void WriteSafeOperation(Action action)
        {
            _lock.EnterWriteLock();
            try 
            {
                action.Invoke();
            }
            finally
            {
                _lock.ExitWriteLock();
            }
        }

        private readonly List<PluginCacheByType> _cache;
        private readonly ReaderWriterLockSlim _lock;
    }
}
