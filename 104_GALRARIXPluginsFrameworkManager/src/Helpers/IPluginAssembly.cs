using System;
using System.Reflection;

namespace GALRARIX.PluginsFrameworkManager.Helpers
{
    /// <summary>
    /// Holds plugin information found in different assemblies
    /// </summary>
    internal interface IPluginAssembly
    {
        /// <summary>
        /// Gets or sets the assembly where the plugin exists.
        /// </summary>
        Assembly Assembly { get; set; }

        /// <summary>
        /// Gets or sets the plugin factory method (delegated to CommonComponents.Plugin) .
        /// </summary>
        MethodInfo PluginFactoryMethod { get; set; }

        /// <summary>
        /// Indicates is plugin value was obtained via the plugin's constructor. If false, the plugin's a factory constructor based plugin.
        /// </summary>
        bool UsesConstructor { get; set; }

        /// <summary>
        /// Indicates the plugin's actual return type.
        /// </summary>
        Type PluginFactoryReturnType { get; set; }
    }
}
