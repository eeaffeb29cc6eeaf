using System.ComponentModel.Composition;
using SoftMaxPro.UserConfig.Interfaces;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Implementation of <see cref="IUserConfiguration"/>, which reads and Writes user settings in Soft Max Pro
    /// </summary>
    [Export(typeof (IUserConfiguration))]
    class SmpUserConfiguration : IUserConfiguration
    {
        /// <summary>
        /// Get a key value from user configuration file, if not exists returns old value.
        /// </summary>
        public string GetAppSetting(string key, string oldValue)
        {
            // Falls back to oldValue when the key is absent from the user configuration file.
            return SettingsUtility.GetAppSetting(key, oldValue);
        }

        /// <summary>
        /// Write a key value to user configuration file
        /// </summary>
        public void AddOrUpdateAppSetting(string key, string value)
        {
            // Overwrites the stored value when the key already exists.
            SettingsUtility.AddOrUpdateAppSetting(key, value);
        }
    }
}
