/*
 * Reads and writes application settings (quick access toolbar, key/value app settings, recent
 * documents, folder locations) through a replaceable ISettingsPersistence, and derives COM port
 * polling lists and boolean flags from app settings. Each setter loads the configuration with
 * GetConfiguration, changes it and writes the whole object back with SerializeSmpConfigFile;
 * getters only read. With the default SettingsPersistence a successfully loaded or saved
 * configuration is cached, so later calls share that one instance instead of rereading the file.
 * SetSettingsPersistence redirects every later read and write.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SoftMaxPro.Utilities
{
    /// <summary>
    /// This support application setting.
    /// </summary>
    public static class SettingsUtility
    {
        /// <summary>
        /// This component will be responding for serializing	/ deserializing the settings that 
        /// this component will be creating and keeping on hold. 
        /// 
        /// The default implementation is based on a persistence based on a .config file.
        /// </summary>
        private static ISettingsPersistence settingsPersistence = new SettingsPersistence();

        #region Quick Access Tool Bar Setttings

        /// <summary>
        /// The array goes into the loaded configuration, and the whole configuration is then saved;
        /// the boolean result of the save is discarded.
        /// </summary>
        public static void SetQuickAccessToolBarSetting(string[] quickAccessToolBarSetting)
        {
            SerializableSmpConfiguration configuration = GetConfiguration();
            configuration.SetQATSettingsToConfig(quickAccessToolBarSetting);
            SerializeSmpConfigFile(configuration);
        }

        public static string[] GetQuickAccessToolBarSetting()
        {
            SerializableSmpConfiguration configuration = GetConfiguration();
            return configuration.GetQATSettingsFromConfig();
        }

        #endregion

        #region App Setting

        /// <summary>
        /// Reads from the loaded configuration, or from a fresh one when loading reports failure;
        /// key and oldValue are passed on unchanged.
        /// </summary>
        public static string GetAppSetting(string key, string oldValue)
        {
            SerializableSmpConfiguration configuration = GetConfiguration();
            return configuration.GetAppSetting(key, oldValue);
        }

        public static void AddOrUpdateAppSetting(string key, string value)
        {
            SerializableSmpConfiguration configuration = GetConfiguration();
            configuration.AddOrUpdateAppSetting(key, value);
            SerializeSmpConfigFile(configuration);
        }

        #endregion

        #region Recent document settings

        public static FileInfo[] GetFromConfig()
        {
            SerializableSmpConfiguration configuration = GetConfiguration();
            return configuration.GetFromConfig();
        }

        public static void SetToConfig(FileInfo[] recentDocuments)
        {
            SerializableSmpConfiguration configuration = GetConfiguration();
            configuration.SetToConfig(recentDocuments);
            SerializeSmpConfigFile(configuration);
        }

        /// <summary>
        /// Unlike the other writers, this does nothing when loading fails, so no file is written
        /// just to hold a cleared, empty configuration.
        /// </summary>
        public static void ClearConfigFile()
        {
            SerializableSmpConfiguration deserializedConfiguration;

            if(DeserializeSmpConfigFile(out deserializedConfiguration))
            {
                deserializedConfiguration.ClearConfig();

                SerializeSmpConfigFile(deserializedConfiguration);
            }
        }
        #endregion

        #region Folder location settings

        public static FileInfo[] GetFolderLocationFromConfig()
        {
            SerializableSmpConfiguration configuration = GetConfiguration();
            return configuration.GetFolderLocationFromConfig();
        }

        public static void SetFolderLocationToConfig(FileInfo[] recentDocuments)
        {
            SerializableSmpConfiguration configuration = GetConfiguration();
            configuration.SetFolderLocationToConfig(recentDocuments);
            SerializeSmpConfigFile(configuration);
        }

        /// <summary>
        ///     Clears the folder location.
        /// </summary>
        public static void ClearFolderLocationInConfig()
        {
            SerializableSmpConfiguration configuration = GetConfiguration();
            configuration.ClearFolderLocationInConfig();
            SerializeSmpConfigFile(configuration);
        }

        #endregion

        #region Configuration

        /// <summary>
        /// When loading reports failure, for example because no file exists, a new
        /// SerializableSmpConfiguration is returned; it reaches disk only if a setter later
        /// serializes it.
        /// </summary>
        private static SerializableSmpConfiguration GetConfiguration()
        {
            SerializableSmpConfiguration deserializedConfiguration;

            if(DeserializeSmpConfigFile(out deserializedConfiguration) == false)
            {
                deserializedConfiguration = new SerializableSmpConfiguration();
            }

            return deserializedConfiguration;
        }

        private static void SerializeSmpConfigFile(SerializableSmpConfiguration serializableConfiguration)
        {
            settingsPersistence.SerializeConfiguration(serializableConfiguration);
        }

        private static bool DeserializeSmpConfigFile(out SerializableSmpConfiguration deserializedConfiguration)
        {
            deserializedConfiguration = null;

            return settingsPersistence.DeserializeConfiguration(out deserializedConfiguration);
        }

        /// <summary>
        /// For NExGen Security we need to setup a custom setting persistence based on the User selection
        /// </summary>
        /// <param name="newSettingsPersistence"></param>
        public static void SetSettingsPersistence(ISettingsPersistence newSettingsPersistence)
        {
            // All later reads and writes go to the new persistence; no settings are copied over
            // from the previous one.
            settingsPersistence = newSettingsPersistence;
        }

        public static ISettingsPersistence GetSettingsPersistence()
        {
            return settingsPersistence;
        }
        #endregion

        #region COM Port polling white / black lists
        /// <summary>
        /// Checks if application is to poll COM ports using white (if blackList=false), or black list (if blackList=true).
        /// </summary>
        public static bool UseComPortListForPolling(bool blackList)
        {
            // With blackList true the key is "Enable_BlackList_ComPorts", otherwise
            // "Enable_WhiteList_ComPorts", and bool.FalseString is passed as oldValue. The result
            // is true only when the value equals "true" ignoring case, so "True" or "TRUE" enable
            // polling with the list, while "yes" or "1" do not.
            return bool.TrueString.ToLowerInvariant().Equals(GetAppSetting(string.Format("Enable_{0}List_ComPorts", blackList ? "Black" : "White"), bool.FalseString).ToLowerInvariant());
        }

        /// <summary>
        /// Helper function to parse entries of type COM95-COM99.
        /// </summary>
        private static List<string> IteratePorts(string ports)
        {
            List<string> result = new List<string>();

            // Uppercasing lets "com95-com99" match. Splitting on "-" and "COM" with empty entries
            // removed turns "COM95-COM99", and also "95-99", into ["95", "99"]; any other number
            // of parts gives an empty list.
            string[] parts = ports.ToUpperInvariant().Split(new string[] { "-", "COM" }, System.StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 2)
            {
                int first;
                // TryParse leaves 0 when parsing fails, so a non-numeric end fails the check below
                // and the result is empty.
                int.TryParse(parts[0], out first);

                int secont;
                int.TryParse(parts[1], out secont);
                if (first < 1 || secont < 1)
                {
                    return result;
                }

                // Orders the bounds, so "COM99-COM95" also yields COM95, COM96, COM97, COM98,
                // COM99, both ends included.
                int temp = first;
                first = first > secont ? secont : first;
                secont = secont < temp ? temp : secont;

                for (int i = first; i <= secont; i++)
                {
                    result.Add("COM" + i.ToString("0"));
                }
            }

            return result;
        }

        /// <summary>
        /// Parses COM port black or white list from config file.
        /// </summary>
        public static List<string> GetListOfComPortsFromConfigFile(bool blackList)
        {
            // When the matching Enable flag is not "true", the list setting itself is not read.
            if (false == UseComPortListForPolling(blackList))
            {
                return new List<string>();
            }

            List<string> tempresult = new List<string>();
            // Entries are space-separated, e.g. "COM1 COM3-COM5" gives COM1, COM3, COM4, COM5.
            // Entries without "-" are kept exactly as written, without uppercasing, and duplicates
            // are not removed.
            string[] ports = GetAppSetting(string.Format("{0}List_ComPorts", blackList ? "Black" : "White"), string.Empty).Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string port in ports)
            {
                if (!port.Contains("-"))
                {
                    tempresult.Add(port);
                    continue;
                }

                tempresult.AddRange(IteratePorts(port));

            }
            return tempresult;
        }

        #endregion

        #region Property flags 

        public static bool IsPropertyEnabled(string keyName)
        {
            // Uses the same case-insensitive "true" test as UseComPortListForPolling, but for any
            // key, passing bool.FalseString as oldValue.
            string oldValue = SettingsUtility.GetAppSetting(keyName, bool.FalseString);
            return bool.TrueString.ToLowerInvariant().Equals(oldValue.ToLowerInvariant());
        }

        #endregion
    }
}
