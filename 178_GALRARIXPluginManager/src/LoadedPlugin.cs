namespace GALRARIX.PluginManager
{
	/// <summary>
	/// LoadedPlugin.
	/// </summary>
	internal class LoadedPlugin
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LoadedPlugin"/> class.
		/// </summary>
		/// <param name="pluginInstance">The plugin instance.</param>
		public LoadedPlugin(object pluginInstance)
		{
			// The instance is stored untyped so one dictionary can hold plugins of any contract
			// type.
			mPluginInstance = pluginInstance;
		}

		/// <summary>
		/// Gets the plugin.
		/// </summary>
		/// <typeparam name="T">Plugin instance.</typeparam>
		/// <returns>Instance.</returns>
		public T GetPlugin<T>()
		{
			// A direct cast: asking for a type the instance does not implement throws
			// InvalidCastException.
			return (T)mPluginInstance;
		}

		/// <summary>
		/// mPluginInstance.
		/// </summary>
		private readonly object mPluginInstance;
	}
}
