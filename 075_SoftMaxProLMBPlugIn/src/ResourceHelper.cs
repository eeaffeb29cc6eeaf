using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.Logger;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.LMBPlugIn
{
    /// <summary>
    /// A class that allows SoftMaxPro to call methods into the PlugIn to retrieve resources string in the
    /// SoftMaxPro plugin language.
    /// </summary>
    public class ResourceHelper : IResourceHelper
    {
        #region Fields & Properties
        /// <summary>
        /// Maps each settings tab to the key segment used in help resource names; a tab type
        /// missing here makes the dictionary lookup below throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<LmbReaderSettingsTabType, string> LmbSettingsTabTypeResourceKeyMap =
            new Dictionary<LmbReaderSettingsTabType, string>
            {
                { LmbReaderSettingsTabType.WellArea, "WELLAREA" },
                { LmbReaderSettingsTabType.ImageSetup, "IMAGESETUP" },
                { LmbReaderSettingsTabType.ImageAnalysis, "IMAGEANALYSIS" },
                { LmbReaderSettingsTabType.RegionOfInterest, "REGIONOFINTEREST" }
            };

        /// <summary>
        /// Only these read modes build their resource prefix here; every other mode falls through
        /// to the Paradigm helper.
        /// </summary>
        private static readonly Dictionary<ReadMode, string> ReadModeResourceKeyMap =
            new Dictionary<ReadMode, string>
            {
                { ReadMode.Imaging, "Imaging" },
                { ReadMode.ImageAnalysis, "ImageAnalysis" }
            };
        #endregion
        #region Public Methods

        /// <summary>
        /// <see cref="IResourceHelper.GetHelpParameterSuiteForSettingsTab(string, ISMPReaderSettings)"/>
        /// </summary>
        public ParameterSuite GetHelpParameterSuiteForSettingsTab(
            string settingsTabTypeResourceKey, ISMPReaderSettings settings)
        {
            // A settings object that is not IMaxlineSettings arrives as null, and the prefix
            // builder then dereferences it.
            string settingsTabResourceKeyPrefix = GetSettingsTabResourceKeyPrefix(settings as IMaxlineSettings, settingsTabTypeResourceKey);
            return GetHelpParameterSuiteForSettingsTab(settingsTabResourceKeyPrefix);
        }

        /// <summary>
        /// <see cref="IResourceHelper.GetHelpParameterSuiteForSettingsTab(LmbReaderSettingsTabType, ISMPReaderSettings)"/>
        /// </summary>
        public ParameterSuite GetHelpParameterSuiteForSettingsTab(
            LmbReaderSettingsTabType lmbReaderSettingsTabType, ISMPReaderSettings settings)
        {
            // Throws KeyNotFoundException for any tab type not listed in
            // LmbSettingsTabTypeResourceKeyMap.
            string settingsTabTypeResourceKey = LmbSettingsTabTypeResourceKeyMap[lmbReaderSettingsTabType];
            string settingsTabResourceKeyPrefix = GetSettingsTabResourceKeyPrefix(settings as IMaxlineSettings, settingsTabTypeResourceKey);
            return GetHelpParameterSuiteForSettingsTab(settingsTabResourceKeyPrefix);
        }
        #endregion
        #region Private Helper Methods

        /// <summary>
        /// Gets the settings tab resource key prefix
        /// </summary>
        /// <param name="settings">The current ISMPReaderSettings</param>
        /// <param name="settingsTabTypeResourceKey">The string containing the settings type</param>
        /// <returns>The resource key prefix</returns>
        private string GetSettingsTabResourceKeyPrefix(IMaxlineSettings settings, string settingsTabTypeResourceKey)
        {
            // Cartridge-specific prefix, e.g. prefix "ReadImagingImaging", cartridge "_ABC1" and
            // tab "WELLAREA" give "ReadImagingImaging_ABC1_WELLAREA"; with no cartridge the name
            // part is empty.
            string settingsTabResourceKeyPrefix = string.Format(
                CultureInfo.InvariantCulture,
                "{0}{1}_{2}",
                GetResourceKeyPrefixForInstrumentSettings(settings),
                GetCartridgeName(settings),
                settingsTabTypeResourceKey);

            // The secondary-postfix entry is the probe for whether a cartridge-specific help set
            // exists; if it resolves to null or empty in every resource layer, the generic tab
            // prefix is used instead.
            if (string.IsNullOrEmpty(HelpInformationResourceHelperGetString(string.Format(
                CultureInfo.InvariantCulture, 
                "{0}_{1}", 
                settingsTabResourceKeyPrefix, 
                Readers.ResourceHelper.ResourceTypeResourceKeyMap[ResourceContentType.HeaderText]))))
            {
                // Trace.Write and the WriteLine below together produce one trace line naming both
                // the missing key and the replacement.
                Trace.Write(settingsTabResourceKeyPrefix + " - not found in Resources. Using ");
                // Same prefix without the cartridge segment, so every cartridge shares the generic
                // tab help.
                settingsTabResourceKeyPrefix = string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}_{1}",
                    GetResourceKeyPrefixForInstrumentSettings(settings),
                    settingsTabTypeResourceKey);
                Trace.WriteLine(settingsTabResourceKeyPrefix + " instead.");
            }

            return settingsTabResourceKeyPrefix;
        }


        /// <summary>
        /// Gets the string parameter suite from the help information parameter suite
        /// </summary>
        /// <param name="settingsTabResourceKeyPrefix">The settings resource key prefix for the settings
        ///  tab data we want to get</param>
        /// <returns>The parameter suite with a member for the help information</returns>
        private ParameterSuite GetHelpParameterSuiteForSettingsTab(string settingsTabResourceKeyPrefix)
        {
            // The suite and parameter IDs also come from the layered lookup, so the plug-in
            // resources may override the shared ones.
            ParameterSuite parameterSuite = new ParameterSuite(HelpInformationResourceHelperGetString("HelpParameterSuiteID"));
            ValueParameter helpInformationValueParameter = new ValueParameter(
                null,
                HelpInformationResourceHelperGetString("HelpValueParameterID"),
                HelpInformationResourceHelperGetString(string.Format(
                    CultureInfo.InvariantCulture, 
                    "{0}_{1}", 
                    settingsTabResourceKeyPrefix,
                    Readers.ResourceHelper.ResourceTypeResourceKeyMap[ResourceContentType.HeaderText])),
                HelpInformationResourceHelperGetString(string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}_{1}",
                    settingsTabResourceKeyPrefix,
                    Readers.ResourceHelper.ResourceTypeResourceKeyMap[ResourceContentType.ContentText])),
                string.Empty);

            // A failure while looking up the help topic is logged and the suite is returned
            // without the help parameter, so the settings tab still opens.
            try
            {
                helpInformationValueParameter.HelpTopicId = ContextSensitiveTopicHelperGetString(string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}_{1}",
                    settingsTabResourceKeyPrefix,
                    Readers.ResourceHelper.ResourceTypeResourceKeyMap[ResourceContentType.HeaderText]));

                // The help parameter is added only when a topic ID was found; with none, the
                // caller gets an empty suite.
                if (helpInformationValueParameter.HelpTopicId != null)
                {
                    parameterSuite.AddParameter(helpInformationValueParameter);
                }
            }
            catch (Exception exception)
            {
                LoggerHelper.Error(String.Format(
                    CultureInfo.CurrentCulture,
                    Resources.ExceptionGetHelpTopic,
                    exception),
                    true);
            }

            return parameterSuite;
        }

        /// <summary>
        /// Produces the resource key prefix for the specified instrument settings
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns>System.String.</returns>
        public string GetResourceKeyPrefixForInstrumentSettings(ISMPReaderSettings settings)
        {
            // Throws if settings is null, as happens when the caller's cast to IMaxlineSettings
            // fails.
            if (ReadModeResourceKeyMap.ContainsKey(settings.ReadMode))
            {
                // Create the prefix; e.g. ReadKineticKinetic
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}{1}{2}",
                    Readers.ResourceHelper.SettingTypeResourceKeyMap[settings.SettingsType],
                    Readers.ResourceHelper.ReadTypeResourceKeyMap[settings.ReadType],
                    ReadModeResourceKeyMap[settings.ReadMode]);
            }
            else
            {
                // Modes outside ReadModeResourceKeyMap use the Paradigm naming scheme so their
                // keys match the Paradigm resources.
                ParadigmPlugIn.Utilities.ResourceHelper resourceHelper = new ParadigmPlugIn.Utilities.ResourceHelper();
                return resourceHelper.GetResourceKeyPrefixForInstrumentSettings(settings);
            }
        }

        /// <summary>
        /// Gets the name of the cartridge.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns>The name of the current cartridge, or empty string if the reader does not
        /// have cartridges</returns>
        private static string GetCartridgeName(IMaxlineSettings settings)
        {
            // Readers without cartridges, or with none selected, add nothing to the prefix, so the
            // key falls back to the generic form.
            if (settings is IParadigmSettings && 
                !string.IsNullOrEmpty((settings as IParadigmSettings).SelectedCartridge))
            {
                // Hyphens and spaces are removed so the name is valid inside a resource key, e.g.
                // "AB-1 X" becomes "_AB1X".
                return "_" + (settings as IParadigmSettings).SelectedCartridge.Replace("-", string.Empty).Replace(" ", string.Empty);
            }
            else return String.Empty;
        }
        #endregion
        #region Private Helper Functions

        /// <summary>
        /// Returns filter/multimode/LMB-specific technology string, if provided;
        /// filter/multimode-specific technology string, otherwise
        /// </summary>
        /// <param name="resourceName">Name of the composite resource</param>
        /// <returns>The appropriate resource</returns>
        public string HelpInformationResourceHelperGetString(string resourceName)
        {
            // First, try to get LMB help information from resources
            string technologyHelpString = Resources.ResourceManager.GetString(resourceName);

            // If couldn't get anything, try to get Paradigm-specific help
            if (string.IsNullOrEmpty(technologyHelpString))
            {
                // Second layer: Paradigm resources are tried only when the plug-in's own resources
                // give null or empty.
                technologyHelpString = new ParadigmPlugIn.Utilities.ResourceHelper().HelpInformationResourceHelperGetString(
                    resourceName);
            }

            // All else fails, return the SMP help string
            if (string.IsNullOrEmpty(technologyHelpString))
            {
                // Last layer: the shared reader resources; the result may still be null when no
                // layer defines the key.
                technologyHelpString = new Readers.ResourceHelper().HelpInformationResourceHelperGetString(resourceName);
            }

            return technologyHelpString;
        }

        /// <summary>
        /// Returns filter/multimode/LMB-specific context-sensitive help topic, if provided;
        /// filter/multimode-specific context-sensitive help topic, otherwise
        /// </summary>
        /// <param name="resourceName">Name of the context-sensitive help topic</param>
        /// <returns>The appropriate context-sensitive help topic</returns>
        public string ContextSensitiveTopicHelperGetString(string resourceName)
        {
            // First, try to get LMB help information from resources
            string technologyHelpString = HelpTopicResources.ResourceManager.GetString(resourceName);

            // If couldn't get anything, try to get Paradigm-specific help
            if (string.IsNullOrEmpty(technologyHelpString))
            {
                // The help topic uses the same three-layer fallback as the help text, so an
                // override at any layer wins over the layers after it.
                technologyHelpString = new ParadigmPlugIn.Utilities.ResourceHelper().ContextSensitiveTopicHelperGetString(
                    resourceName);
            }

            // All else fails, return the SMP help string
            if (string.IsNullOrEmpty(technologyHelpString))
            {
                technologyHelpString = new Readers.ResourceHelper().ContextSensitiveTopicHelperGetString(resourceName);
            }

            return technologyHelpString;
        }
    }
    #endregion
}
