using System;
using System.IO;
using System.Xml.Serialization;

namespace SoftMaxPro.Utilities
{
    /// <summary>
    /// Generic Serializable object hosting collection of recent documents, Protocol Manager folder paths
    /// </summary>
    [Serializable]
    public class SerializableSmpConfiguration
    {
        /// <summary>
        /// Every section starts null so that an empty config serializes with no elements. Each
        /// setter below creates its section on first use.
        /// </summary>
        public SerializableSmpConfiguration()
        {
            RecentDocumentsElementCollection = null;
            AppSettings = null;
            ProtocolManagerFolderLocation = null;
        }

        /// <summary>
        /// Collection of recent documents
        /// </summary>
        [XmlElement]
        public SerializableRecentDocuments RecentDocumentsElementCollection { get; set; }

        /// <summary>
        /// Collection of application settings
        /// </summary>
        [XmlElement]
        public SerializableSmpAppSettings AppSettings { get; set; }

        /// <summary>
        /// Canonical paths of suggested folders in Protocol Manager
        /// </summary>
        [XmlElement]
        public SerializableProtocolManagerFolderLocation ProtocolManagerFolderLocation { get; set; }

        /// <summary>
        /// Ids of the commands in the quick access toolbar
        /// </summary>
        [XmlElement]
        public SerializableQATIds QuickAccessToolBarSetting { get; set; }

        /// <summary>
        /// Clears the entire config
        /// </summary>
        public void ClearConfig()
        {
            if (RecentDocumentsElementCollection != null)
            {
                RecentDocumentsElementCollection.Clear();
            }
            if (AppSettings != null)
            {
                AppSettings.Clear();
            }
            if (ProtocolManagerFolderLocation != null)
            {
                ProtocolManagerFolderLocation.Clear();
            }
            if (QuickAccessToolBarSetting != null)
            {
                QuickAccessToolBarSetting.Clear();
            }
        }

        /// <summary>
        /// An empty stored value counts as missing, so the caller's fallback is returned.
        /// </summary>
        public string GetAppSetting(string key, string oldValue)
        {
            if (AppSettings != null)
            {
                var setting = AppSettings.GetAppSetting(key);
                if (!string.IsNullOrEmpty(setting))
                {
                    return setting;
                }
            }
            return oldValue;
        }

        public void AddOrUpdateAppSetting(string key, string value)
        {
            if (AppSettings == null)
            {
                // The section is created lazily, so a config loaded without app settings still
                // accepts writes.
                AppSettings = new SerializableSmpAppSettings();
            }
            AppSettings.AddOrUpdateAppSetting(key, value);
        }

        /// <summary>
        /// Gets recent documents
        /// </summary>
        /// <returns></returns>
        public FileInfo[] GetFromConfig()
        {
            if (RecentDocumentsElementCollection != null)
            {
                return RecentDocumentsElementCollection.GetFromConfig();
            }
            // Returns an empty array, never null, when no section was loaded.
            return new FileInfo[0];
        }

        /// <summary>
        /// Sets recent documents
        /// </summary>
        public void SetToConfig(FileInfo[] recentDocuments)
        {
            if (RecentDocumentsElementCollection == null)
            {
                RecentDocumentsElementCollection = new SerializableRecentDocuments();
            }
            RecentDocumentsElementCollection.SetToConfig(recentDocuments);
        }

        /// <summary>
        /// Gets the command ids of the commands in quick toolbar from config
        /// </summary>
        /// <returns></returns>
        public string[] GetQATSettingsFromConfig()
        {
            if (QuickAccessToolBarSetting != null)
            {
                return QuickAccessToolBarSetting.GetFromConfig();
            }
            // Returns an empty array, never null, when no toolbar section exists.
            return new string[0];
        }
        
        /// <summary>
        /// Sets the QAT ids to config.
        /// </summary>
        /// <param name="qatIds"></param>
        public void SetQATSettingsToConfig(string[] qatIds)
        {
            if (QuickAccessToolBarSetting == null)
            {
                QuickAccessToolBarSetting = new SerializableQATIds();
            }
            QuickAccessToolBarSetting.SetToConfig(qatIds);
        }

        /// <summary>
        /// Clears the QAT ids.
        /// </summary>
        public void ClearQatIdsInConfig()
        {
            if (QuickAccessToolBarSetting != null)
            {
                QuickAccessToolBarSetting.Clear();
            }
        }

        /// <summary>
        /// Gets the folder locations from config.
        /// </summary>
        /// <returns></returns>
        public FileInfo[] GetFolderLocationFromConfig()
        {
            if (ProtocolManagerFolderLocation != null)
            {
                return ProtocolManagerFolderLocation.GetFromConfig();
            }
            return new FileInfo[0];
        }


        /// <summary>
        /// Save PM Pinned paths in the config
        /// </summary>
        /// <param name="recentDocuments"></param>
        public void SetFolderLocationToConfig(FileInfo[] recentDocuments)
        {
            if (ProtocolManagerFolderLocation == null)
            {
                ProtocolManagerFolderLocation = new SerializableProtocolManagerFolderLocation();
            }
            // The pinned folders are passed through as FileInfo entries in the same way as recent
            // documents.
            ProtocolManagerFolderLocation.SetToConfig(recentDocuments);
        }

        /// <summary>
        /// Clears the paths pinned.
        /// </summary>
        public void ClearFolderLocationInConfig()
        {
            if (ProtocolManagerFolderLocation != null)
            {
                ProtocolManagerFolderLocation.Clear();
            }
        }
    }
}
