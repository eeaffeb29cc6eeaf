/*
 * Exported through MEF as the import library's configuration interface, it passes reads and writes
 * of app settings straight to the application's user configuration. This way the import code never
 * touches that service directly.
 */
using System.ComponentModel.Composition;
using GALRARIX.Import.Interfaces;
using SoftMaxPro.UserConfig.Interfaces;

namespace SoftMaxPro.Import
{
    [Export(typeof(IImportConfig))]
    internal class ImportSmpUserConfigWrapper : IImportConfig
    {
        private readonly IUserConfiguration _smpUserConfiguration;

        [ImportingConstructor]
        internal ImportSmpUserConfigWrapper(IUserConfiguration userConfiguration)
        {
            _smpUserConfiguration = userConfiguration; 
        }

        public string GetAppSetting(string key, string oldValue)
        {
            return _smpUserConfiguration.GetAppSetting(key, oldValue);
        }

        public void AddOrUpdateAppSetting(string key, string value)
        {
            _smpUserConfiguration.AddOrUpdateAppSetting(key, value);
        }
    }
}
