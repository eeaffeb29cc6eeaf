using System;
using System.Globalization;
using System.Resources;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersFlex3SettingComponents.Properties;
using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;
using ResourceHelper = SoftMaxPro.ReadersFlex3SettingComponents.Properties.ReadersHelpTopicResources;
// ReSharper disable once IdentifierTypo
using ResourceHelperReadersCommon = SoftMaxPro.Readers.ResourceHelper;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    /// <summary>
    /// Provides access to the Flex3Reader resources.
    /// </summary>
    public class Flex3ResourceHelper : IResourceHelper
    {
        #region Fields

        /// <summary>
        /// Flex-specific strings are looked up here first, and the shared readers helper is the
        /// fallback when a key is missing or empty.
        /// </summary>
        private readonly ResourceManager _flexResourceManager = Properties.Resources.ResourceManager;
        private readonly ResourceHelperReadersCommon _readersCommonResourceHelper = new ResourceHelperReadersCommon();

        #endregion

        #region Interface implementation of IResourceHelper

        /// <summary>
        /// Gets the Help Parameter suite for a given settings.
        /// </summary>
        /// <param name="tabTypeResourceKey">The tab type resource key.</param>
        /// <param name="settings">The settings object.</param>
        /// <returns></returns>
        public GALRARIX.Utilities.ParameterSuite GetHelpParameterSuiteForSettingsTab(string tabTypeResourceKey,
            ISMPReaderSettings settings)
        {
            // The shared helper builds the suite and calls back into this instance for key
            // prefixes and strings, so the Flex lookup order applies there too.
            return ResourceHelperReadersCommon.HelpParameterSuiteForSettingsTab(this, tabTypeResourceKey, settings);
        }

        /// <summary>
        /// Gets the resource key prefix for instrument settings.
        /// </summary>
        /// <param name="settings">The settings instance.</param>
        /// <returns>the resource key prefix for instrument settings.</returns>
        public string GetResourceKeyPrefixForInstrumentSettings(ISMPReaderSettings settings)
        {
            // Get the read-type key
            var flex3MaxlineSettings = settings as IFlex3MaxlineSettings;
            // Only settings that implement IFlex3MaxlineSettings and are marked for a flex read
            // get the "FLEX" key; every other case falls back to the read-type map.
            bool isForFlexRead = flex3MaxlineSettings != null && flex3MaxlineSettings.IsForFlexRead;
            string readTypeKey = isForFlexRead ? "FLEX" : ResourceHelperReadersCommon.ReadTypeResourceKeyMap[settings.ReadType];

            // The prefix is setting type, then read type, then read mode, with no separators, and
            // it is formatted with the invariant culture so keys never vary by locale. A map
            // lookup throws if a value has no entry.
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}",
                ResourceHelperReadersCommon.SettingTypeResourceKeyMap[settings.SettingsType],
                readTypeKey,
                ResourceHelperReadersCommon.ReadModeResourceKeyMap[settings.ReadMode]);
        }


        /// <summary>
        /// Looks up a localized string similar to the mode help sections.  
        /// </summary>
        /// <param name="resourceName">The help section name.</param>
        /// <returns></returns>
        /// <remarks>We check first our own resources.  If the string isn't there, we ask the common resource helper for the string.</remarks>
        public string HelpInformationResourceHelperGetString(string resourceName)
        {
            // A null or empty result from the Flex resources counts as missing, so an empty Flex
            // entry cannot hide the shared text.
            var resource = _flexResourceManager.GetString(resourceName);
            return !String.IsNullOrEmpty(resource) ? resource : _readersCommonResourceHelper.HelpInformationResourceHelperGetString(resourceName);
        }

        /// <summary>
        /// Looks up a localized string similar to the mode help sections.  
        /// </summary>
        /// <param name="resourceName">The help section name.</param>
        /// <returns></returns>
        /// <remarks>We check first our own resources.  If the string isn't there, we ask the common resource helper for the string.</remarks>
        public string ContextSensitiveTopicHelperGetString(string resourceName)
        {
            // This looks in the help-topic resources, not the general Flex resources used above.
            var resource = ResourceHelper.ResourceManager.GetString(resourceName);
            return !String.IsNullOrEmpty(resource) ? resource : _readersCommonResourceHelper.ContextSensitiveTopicHelperGetString(resourceName);
        }

        #endregion
    }
}
