namespace GALRARIX.PluginManager
{
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reflection;

	using GALRARIX.CommonComponents.Logging;
	using GALRARIX.PluginManager.Properties;
	using GALRARIX.PluginsFrameworkManager;

	/// <summary>
	/// Plugin Manager.
	/// </summary>
	public class PluginManager
	{
		/// <summary>
		/// The g px plugin.
		/// </summary>
		public static readonly string GxPPlugin = "GxPPlugin";

		/// <summary>
		/// The mSelectedPlugins.
		/// </summary>
		private static readonly Dictionary<string, LoadedPlugin> mSelectedPlugins = new Dictionary<string,
			LoadedPlugin>();

		/// <summary>
		/// The m Available plugin.
		/// </summary>
		private static readonly Dictionary<string, Dictionary<string, LoadedPlugin>> mAvailablePlugins = new Dictionary
			<string, Dictionary<string, LoadedPlugin>>();

		/// <summary>
		/// Gets the loaded plugin.
		/// </summary>
		/// <typeparam name="T">Plugin</typeparam>
		/// <param name="pluginName">Name of the gxp plugin.</param>
		/// <returns>Instance.</returns>
		public static T GetLoadedPlugin<T>(string pluginName)
		{
			// An unknown name yields null for reference types instead of throwing.
			if (!mSelectedPlugins.ContainsKey(pluginName))
			{
				return default(T);
			}

			return mSelectedPlugins[pluginName].GetPlugin<T>();
		}

		/// <summary>
		/// Loads the plugin.
		/// </summary>
		/// <typeparam name="T">Plugin</typeparam>
		/// <param name="pluginName">Name of the gxp plugin.</param>
		/// <returns>A value indicating whether the Load plugin is successful or not.</returns>
		public static bool LoadPlugin<T>(string pluginName) where T : class
		{
			var entry = Assembly.GetEntryAssembly();
			if (entry == null)
			{
				return false;
			}

			string assemblyPath = Path.GetDirectoryName(entry.Location) + "\\Plugins";
			return LoadPluginFromAssemblyPath<T>(pluginName, assemblyPath, SoftMaxPlugin.Core);
		}

		/// <summary>
		/// Load the plugin.
		/// </summary>
		/// <typeparam name="T">Plugin</typeparam>
		/// <param name="pluginName">Name of the Plugin.</param>
		/// <param name="plugin">plugin Type</param>
		/// <returns>A value indicating whether the instance is created or not.</returns>
		public static bool LoadPlugin<T>(string pluginName, SoftMaxPlugin plugin) where T : class
		{
			// The available list is built for each plugin name the first time that name is
			// requested.
			if (!mAvailablePlugins.ContainsKey(pluginName))
			{
				LoadAvailablePlugins<T>(pluginName);
			}

			Dictionary<string, LoadedPlugin> foundPlugin;
			if (!mAvailablePlugins.TryGetValue(pluginName, out foundPlugin))
			{
				return false;
			}

			// The previous selection is dropped first, so a request whose variant is not available
			// leaves nothing selected and returns false.
			mSelectedPlugins.Remove(pluginName);
			if (plugin == SoftMaxPlugin.GxPDatabaseBased && foundPlugin.ContainsKey(PluginNames.GxPDatabaseBased))
			{
				if (!mSelectedPlugins.ContainsKey(pluginName))
				{
					mSelectedPlugins.Add(pluginName, foundPlugin[PluginNames.GxPDatabaseBased]);
				}
			}
			else if (plugin == SoftMaxPlugin.GxPDefault && foundPlugin.ContainsKey(PluginNames.GxPDefault))
			{
				if (!mSelectedPlugins.ContainsKey(pluginName))
				{
					mSelectedPlugins.Add(pluginName, foundPlugin[PluginNames.GxPDefault]);
				}
			}

			// True only when the requested variant was found and selected; Core never matches
			// either branch.
			return mSelectedPlugins.ContainsKey(pluginName);
		}

		/// <summary>
		/// Loads the plugin.
		/// </summary>
		/// <typeparam name="T">Plugin</typeparam>
		/// <param name="pluginName">Name of the gxp plugin.</param>
		/// <param name="assemblyPath">The assembly path.</param>
		/// <returns>A value indicating whether the Load plugin is successful or not.</returns>
		public static bool LoadPlugin<T>(string pluginName, string assemblyPath) where T : class
		{
			// The Plugins subfolder is appended to the given path, so callers pass the application
			// directory rather than the plugin folder.
			assemblyPath += "\\Plugins";
			return LoadPluginFromAssemblyPath<T>(pluginName, assemblyPath, SoftMaxPlugin.Core);
		}

		/// <summary>
		/// Gets the available plugins.
		/// </summary>
		/// <typeparam name="T">Plugin</typeparam>
		/// <param name="pluginName">Name of the Plugin.</param>
		/// <returns>Dictionary.</returns>
		public static Dictionary<string, object> GetAvailablePlugins<T>(string pluginName) where T : class
		{
			var mAvailablePluginList = new Dictionary<string, object>();
			// Reuses the cache, so plugins added to the folder after the first scan are not
			// listed.
			LoadAvailablePlugins<T>(pluginName);
			if (mAvailablePlugins.ContainsKey(pluginName))
			{
				foreach (KeyValuePair<string, LoadedPlugin> availablePlugin in mAvailablePlugins[pluginName])
				{
					// Returns the cached instances, not new ones, so callers share state with the
					// selected plugin.
					mAvailablePluginList.Add(availablePlugin.Key, availablePlugin.Value.GetPlugin<T>());
				}

				return mAvailablePluginList;
			}

			return mAvailablePluginList;
		}

		/// <summary>
		/// Loads the available plugins.
		/// </summary>
		/// <typeparam name="T">Plugin</typeparam>
		/// <param name="pluginName">Name of the Plugin.</param>
		private static void LoadAvailablePlugins<T>(string pluginName) where T : class
		{
			// Results are cached per plugin name; the folder is read only on the first call for
			// that name.
			if (mAvailablePlugins.ContainsKey(pluginName))
			{
				return;
			}

			var entry = Assembly.GetEntryAssembly();
			if (entry == null)
			{
				return;
			}

			string assemblyPath = Path.GetDirectoryName(entry.Location) + "\\Plugins";
			if (!Directory.Exists(assemblyPath))
			{
				if (LoggerFactory.Logger != null)
				{
					LoggerFactory.Logger.Error(Resources.PluginDirectoryNotAvailable
					+ " : " + pluginName + " - " + assemblyPath);
				}

				return;
			}

			var pluginsFound = PluginManagerFactory.OfType<T>().LoadPlugins(pluginName, assemblyPath, "*.dll", true);
			var mAvailableLoadedPlugin = new Dictionary<string, LoadedPlugin>();
			foreach (IPluginFactory<T> pluginFound in pluginsFound)
			{
				T availablePlugin = pluginFound.CreatePluginInstance();
				// Keys are full type names, matching the PluginNames constants; two plugins of the
				// same type would throw on Add.
				mAvailableLoadedPlugin.Add(availablePlugin.GetType().ToString(), new LoadedPlugin(availablePlugin));
			}

			if (!mAvailablePlugins.ContainsKey(pluginName))
			{
				mAvailablePlugins.Add(pluginName, mAvailableLoadedPlugin);
			}
			else
			{
				mAvailablePlugins[pluginName] = mAvailableLoadedPlugin;
			}
		}

		/// <summary>
		/// Loads the plugin from assembly path.
		/// </summary>
		/// <typeparam name="T">Plugin</typeparam>
		/// <param name="pluginName">Name of the gxp plugin.</param>
		/// <param name="assemblyPath">The assembly path.</param>
		/// <param name="plugin">plugin type.</param>
		/// <returns>A value indicating whether the Load plugin is successful or not.</returns>
		private static bool LoadPluginFromAssemblyPath<T>(string pluginName, string assemblyPath,
			SoftMaxPlugin plugin) where T : class
		{
			// An existing selection wins, so a later call with a different folder never replaces
			// it.
			if (mSelectedPlugins.ContainsKey(pluginName))
			{
				return true;
			}

			if (!Directory.Exists(assemblyPath))
			{
				if (LoggerFactory.Logger != null)
				{
					LoggerFactory.Logger.Error(Resources.PluginDirectoryNotAvailable
						+ " : " + pluginName + " - " + assemblyPath);
				}

				return false;
			}

			// All files are scanned here, while the available list only scans "*.dll".
			var pluginsFound = PluginManagerFactory.OfType<T>().LoadPlugins(pluginName, assemblyPath, "*", true);
			if (!pluginsFound.Any())
			{
				if (LoggerFactory.Logger != null)
				{
					LoggerFactory.Logger.Error(Resources.PluginLoadFailure + " : " + pluginName);
				}

				return false;
			}

			if (plugin == SoftMaxPlugin.Core)
			{
				if (!mSelectedPlugins.ContainsKey(pluginName))
				{
					// Core takes whichever plugin comes first in the scan order, without checking
					// its type name.
					mSelectedPlugins.Add(pluginName, new LoadedPlugin(pluginsFound.First().CreatePluginInstance()));
				}
			}
			else
			{
				// When no found type matches the requested variant, nothing is selected but true
				// is still returned and the loaded message is logged.
				AddPluginFromFoundPlugins(pluginName, plugin, pluginsFound);
			}

			if (LoggerFactory.Logger != null)
			{
				LoggerFactory.Logger.Info(Resources.PluginLoaded + " : " + pluginName);
			}

			return true;
		}

		/// <summary>
		/// Add the Plugin as per selected.
		/// </summary>
		/// <typeparam name="T">Plugin</typeparam>
		/// <param name="pluginName">Name of the gxp plugin.</param>
		/// <param name="plugin">The plugin type.</param>
		/// <param name="pluginsFound">The plugin found.</param>
		private static void AddPluginFromFoundPlugins<T>(string pluginName, SoftMaxPlugin plugin,
			IEnumerable<IPluginFactory<T>> pluginsFound) where T : class
		{
			foreach (IPluginFactory<T> pluginFound in pluginsFound)
			{
				T instance = pluginFound.CreatePluginInstance();
				var pluginType = instance.GetType().ToString();
				if (SoftMaxPlugin.GxPDatabaseBased == plugin)
				{
					if (pluginType.Equals(PluginNames.GxPDatabaseBased))
					{
						if (!mSelectedPlugins.ContainsKey(pluginName))
						{
							mSelectedPlugins.Add(pluginName, new LoadedPlugin(instance));
						}

						// Stops at the first match so later factories are not instantiated.
						break;
					}
				}
				else if (SoftMaxPlugin.GxPDefault == plugin)
				{
					if (pluginType.Equals(PluginNames.GxPDefault))
					{
						if (!mSelectedPlugins.ContainsKey(pluginName))
						{
							mSelectedPlugins.Add(pluginName, new LoadedPlugin(instance));
						}

						break;
					}
				}
			}
		}

		/// <summary>
		/// Gets the resource string.
		/// </summary>
		/// <param name="resourceName">Name of the resource.</param>
		/// <returns>String.</returns>
		public static string GetResourceString(string resourceName)
		{
			return Resources.ResourceManager.GetString(resourceName);
		}
	}
}
