/*
 * Groups the factories that share one category; the first factory given becomes the primary one
 * unless PrimaryFactory is reassigned later.
 */
using System.Collections.Generic;
using System.Linq;

namespace GALRARIX.PluginsFrameworkManager.Helpers
{
    internal class PluginCacheByCategory
    {
        public PluginCacheByCategory(IPluginFactoryWithAssembly<object> defaultFactory)
        {
            Category = defaultFactory.Category;
            _factories = new List<IPluginFactoryWithAssembly<object>> { defaultFactory };
            PrimaryFactory = defaultFactory;
        }

        public string Category { get; private set; }
        public IEnumerable<IPluginFactoryWithAssembly<object>> Factories { get { return _factories; } }
        public IPluginFactoryWithAssembly<object> PrimaryFactory { get; set; }

        public void Add(IPluginFactoryWithAssembly<object> factory)
        {
            // A factory is dropped as a duplicate when one already held has the same Assembly and
            // equal Metadata; the category is not checked here, since PluginCacheByType routes by
            // it.
            var existing = _factories.FirstOrDefault(f => (f.Assembly == factory.Assembly) && (f.Metadata == factory.Metadata));

            if (existing != null)
                return;

            _factories.Add(factory);
        }

        private readonly List<IPluginFactoryWithAssembly<object>> _factories;
    }
}
