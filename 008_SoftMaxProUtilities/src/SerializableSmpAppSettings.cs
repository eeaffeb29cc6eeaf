using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace SoftMaxPro.Utilities
{
    /// <summary>
    /// Simple xml serializable class to write and read application settings for SoftMaxPro.
    /// </summary>
    public class SerializableSmpAppSettings
    {
        ///<summary>
        /// Initializes a new instance of the SmpAppSettings class.
        ///</summary>
        public SerializableSmpAppSettings()
        {
            Setting = new Collection<SerializableSmpAppSettingElement>();
        }

        /// <summary>
        /// Gets or sets the setting
        /// </summary>
        [XmlElement]
        public Collection<SerializableSmpAppSettingElement> Setting { get; set; }
        
        /// <summary>
        /// Clears all the setting elements
        /// </summary>
        public void Clear()
        {
            if (Setting != null)
            {
                Setting.Clear();
            }
        }

        /// <summary>
        /// Gets the app setting based on the key
        /// </summary>
        /// <param name="key">key whose value is to be returned</param>
        /// <returns>Value corresponding to the key/String.Empty if key is not present in the collection</returns>
        public string GetAppSetting(string key)
        {
            if (Setting != null)
            {
                foreach (SerializableSmpAppSettingElement setting in Setting)
                {
                    // A stored element with a null Key throws here. An empty result cannot be told
                    // apart from a setting whose value is empty.
                    if (setting.Key.Equals(key, StringComparison.OrdinalIgnoreCase))
                    {
                        return setting.Value;
                    }
                }
            }

            // no matching key found, return string.empty
            return string.Empty;
        }

        /// <summary>
        /// Adds a new setting to the setting collection with the given key and value if not present or updates an existing setting if the key is present
        /// </summary>
        /// <param name="key">setting key</param>
        /// <param name="value">setting value</param>
        public void AddOrUpdateAppSetting(string key, string value)
        {
            // if the setting is null create a new collection of setting elements
            if (Setting == null)
            {
                // The setter is public and XmlSerializer may assign it, so the collection can be
                // null when this runs.
                Setting = new Collection<SerializableSmpAppSettingElement>();
            }

            // Check if the key is present, if yes update the value and finish
            foreach (SerializableSmpAppSettingElement element in Setting)
            {
                // Keys match case-insensitively, so only the first element of any case variant is
                // updated and no duplicate is added.
                if (element.Key.Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    element.Value = value;
                    return;
                }
            }

            // If reaches here it means key is not present, add a new one to the collection
            SerializableSmpAppSettingElement setting = new SerializableSmpAppSettingElement(key, value);
            Setting.Add(setting);
        }
    }
}
