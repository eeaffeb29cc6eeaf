/*
 * Holds all factories for one plugin return type, split into PluginCacheByCategory groups; the
 * type is taken from the first factory and is not checked again in Add.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRARIX.PluginsFrameworkManager.Helpers
{
    internal sealed class PluginCacheByType
    {
        public PluginCacheByType(IPluginFactoryWithAssembly<object> defaultFactory)
        {
            PlugInType = defaultFactory.PluginFactoryReturnType;
            _categories = new List<PluginCacheByCategory>();
            Add(defaultFactory);
        }

        public Type PlugInType { get; private set; }

        public void Add(IPluginFactoryWithAssembly<object> factory)
        {
            // Categories are matched by exact value, so "Image" and "image" become two groups, and
            // the first factory of a new category becomes its primary.
            var existing = _categories.FirstOrDefault(c => c.Category == factory.Category);

            if (existing == null)
                _categories.Add(new PluginCacheByCategory(factory));
            else
                existing.Add(factory);
        }

        public IEnumerable<PluginCacheByCategory> Categories { get { return _categories; } }

        private readonly List<PluginCacheByCategory> _categories;
    }
}
