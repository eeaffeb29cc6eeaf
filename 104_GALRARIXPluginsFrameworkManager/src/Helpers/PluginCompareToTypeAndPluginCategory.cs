/*
 * Narrows the type match to one category, compared with invariant-culture equality; the base check
 * runs first, so a null source is rejected before Category is read.
 */
using System;

namespace GALRARIX.PluginsFrameworkManager.Helpers
{
    internal sealed class PluginCompareToTypeAndPluginCategory<T> : PluginCompareToType<T> where T : class
    {
        internal PluginCompareToTypeAndPluginCategory(string pluginCategory)
        {
            _pluginCategory = pluginCategory;
        }
        
        public override bool Compare(IPluginFactoryWithAssembly<T> source)
        {
            return base.Compare(source) && string.Equals(source.Category, _pluginCategory, StringComparison.InvariantCulture);
        }
        
        private readonly string _pluginCategory;
    }
}
