/*
 * Reads app settings and configuration sections, either from the running application's
 * configuration or from a named config file opened through an exe configuration file map.
 * ReadSetting and GetSection return null when a ConfigurationErrorsException is thrown. The typed
 * readers build on the single-argument ReadSetting and fall back to a caller-supplied default.
 */
#region Using

using System.Configuration;

#endregion

namespace DalsaDex.Common.Helpers
{
	public static class SettingsHelper
	{
		public static string ReadSetting(string key)
		{
			string result = null;
			try
			{
				result = ConfigurationManager.AppSettings[key] ?? result;
			}
			catch (ConfigurationErrorsException)
			{
				return result;
			}
			return result;
		}

		public static Configuration GetConfiguration(string configFileName)
		{
			var exeConfigurationFileMap = new ExeConfigurationFileMap
			{
				ExeConfigFilename = configFileName
			};
			// ConfigurationUserLevel.None opens the file as plain exe configuration, with no
			// user-level settings merged in.
			Configuration config = ConfigurationManager.OpenMappedExeConfiguration(exeConfigurationFileMap, ConfigurationUserLevel.None);
			return config;
		}

		public static string ReadSetting(string configFileName, string key)
		{
			string result = null;
			try
			{
				// If no config filename is passed don't use it
				if (string.IsNullOrEmpty(configFileName))
				{
					result = ConfigurationManager.AppSettings[key] ?? result;
				}
				else
				{
					var appConfig = GetConfiguration(configFileName);
					var appSettings = appConfig.AppSettings.Settings;
					// A key missing from the mapped file yields null rather than throwing.
					if (appSettings != null && appSettings[key] != null)
					{
						result = appSettings[key].Value;
					}

				}

			}
			catch (ConfigurationErrorsException)
			{
				return result;
			}

			return result;
		}

		public static object GetSection(string configFileName, string sectionName)
		{
			object result = null;
			try
			{
				// If no config filename is passed don't use it
				if (string.IsNullOrEmpty(configFileName))
				{
					result = ConfigurationManager.GetSection(sectionName);
				}
				else
				{
					var appConfig = GetConfiguration(configFileName);
					if (appConfig != null)
					{
						result = appConfig.GetSection(sectionName);
					}
				}
			}
			catch (ConfigurationErrorsException)
			{
				return result;
			}
			return result;
		}

		public static string ReadSettingString(string key, string defaultValue)
		{
			string value = ReadSetting(key);
			// Only null falls back to the default. An empty value is returned as is, unlike
			// ReadSettingInt and ReadSettingBool, which treat empty as missing.
			if (value != null) { return value; }
			return defaultValue;
		}

		public static int ReadSettingInt(string key, int defaultValue)
		{
			int result = defaultValue;
			string value = ReadSetting(key);
			// TryParse writes 0 into result on failure, so the default is restored explicitly.
			// E.g. "abc" gives defaultValue, "42" gives 42, and an empty value keeps the default.
			if (!string.IsNullOrEmpty(value) && !int.TryParse(value, out result))
			{
				result = defaultValue;
			}

			return result;
		}

		public static bool ReadSettingBool(string key, bool defaultValue)
		{
			bool result = defaultValue;
			string value = ReadSetting(key);
			// bool.TryParse accepts only true or false in any letter case, so a value such as "1"
			// yields defaultValue.
			if (!string.IsNullOrEmpty(value) && !bool.TryParse(value, out result))
			{
				result = defaultValue;
			}

			return result;
		}
	}
}
