/*
 * Discovers plugins of a type, returned as factories rather than instances.
 */
using System;
using System.Collections.Generic;

namespace SoftMaxPro.Services
{
    public interface IPlugins
    {
        IEnumerable<Func<T>> GetPlugins<T>() where T : class;
        /// <summary>
        /// These overloads narrow the search by metadata and then also by category strings.
        /// </summary>
        IEnumerable<Func<T>> GetPlugins<T>(string pluginMetadata) where T: class;
        IEnumerable<Func<T>> GetPlugins<T>(string pluginMetadata, string pluginCategory) where T: class;
    }
}
