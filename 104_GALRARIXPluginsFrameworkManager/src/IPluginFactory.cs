namespace GALRARIX.PluginsFrameworkManager
{
    /// <summary>
    /// Defines a plugin factory, capable of returning instance of plugins
    /// </summary>
    /// <typeparam name="T">Specific Type of plugins</typeparam>
    public interface IPluginFactory<out T>
        where T : class
    {
        /// <summary>
        /// Gets the category of the plugin.
        /// </summary>
        string Category { get; }

        /// <summary>
        /// Gets the metadata of the plugin.
        /// </summary>
        string Metadata { get; }

        /// <summary>
        /// Creates an instance of the plugin.
        /// </summary>
        /// <returns></returns>
        T CreatePluginInstance();
    }
}
