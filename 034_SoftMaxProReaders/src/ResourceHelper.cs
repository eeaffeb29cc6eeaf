/*
 * Builds resource keys for reader settings help and looks up the text behind them. Enum values for
 * settings type, read type, read mode, settings tab and content type map to short key pieces, and
 * GetResourceKeyPrefixForInstrumentSettings joins the first three into a prefix.
 * HelpParameterSuiteForSettingsTab extends that prefix with a tab key and a content suffix. It
 * reads header and content text through the main resource manager and a help topic id from a
 * separate topic resource set. The static form accepts any IResourceHelper, and the instance
 * method passes itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers
{
    public class ResourceHelper : IResourceHelper
    {
        /// <summary>
        /// These maps are read with the indexer, so an enum value not listed in them makes key
        /// building throw KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<ReadType, string> ReadTypeResourceKeyMap = new Dictionary<ReadType, string>
        {
            {ReadType.Endpoint, "EP"},
            {ReadType.Kinetic, "KIN"},
            {ReadType.Spectrum, "SPEC"},
            {ReadType.WellScan, "WS"},
            {ReadType.MembraneScan, "MS"},
        };

        public static readonly Dictionary<ReadMode, string> ReadModeResourceKeyMap = new Dictionary<ReadMode, string>
        {
            {ReadMode.Absorbance, "ABS"},
            {ReadMode.Fluorescence, "FL"},
            {ReadMode.FluorescencePolarization, "FP"},
            {ReadMode.Luminescence, "LUM"},
            {ReadMode.TimeResolved, "TRF"},
        };

        /// <summary>
        /// TRF appears both here and in the read mode map; the two land in different positions of a
        /// key, so they do not collide.
        /// </summary>
        public static readonly Dictionary<ReaderSettingsTabType, string> SettingsTabTypeResourceKeyMap = new Dictionary<ReaderSettingsTabType, string>
        {
            {ReaderSettingsTabType.MoreSettings, "MORESETTINGS"},
            {ReaderSettingsTabType.PathCheck, "PATHCHECK"},
            {ReaderSettingsTabType.PlateType, "PLATETYPE"},
            {ReaderSettingsTabType.PmtOptics, "PMTOPTICS"},
            {ReaderSettingsTabType.ReadArea, "READAREA"},
            {ReaderSettingsTabType.Automix, "SHAKE"},
            {ReaderSettingsTabType.SpeedRead, "SPEEDREAD"},
            {ReaderSettingsTabType.Timing, "TIMING"},
            {ReaderSettingsTabType.TimeResolvedSettings, "TRF"},
            {ReaderSettingsTabType.WellScanSetting, "WSSET"},
            {ReaderSettingsTabType.Wavelength, "WAVELENGTH"},
        };

        public static readonly Dictionary<SettingsType, string> SettingTypeResourceKeyMap = new Dictionary<SettingsType, string>
        {
            {SettingsType.Plate, "Settings_"},
            {SettingsType.Cuvette, "CuvSettings_"},
        };

        public static readonly Dictionary<ResourceContentType, string> ResourceTypeResourceKeyMap = new Dictionary<ResourceContentType, string>
        {
            {ResourceContentType.HeaderError, "HDR_ERR"},
            {ResourceContentType.HeaderLabel, "HDR_LBL"},
            {ResourceContentType.HeaderOLH, "HDR_OLH"},
            {ResourceContentType.HeaderText, "HDR_TXT"},
            {ResourceContentType.HeaderToolTip, "HDR_TT"},

            {ResourceContentType.ContentError, "CONT_ERR"},
            {ResourceContentType.ContentLabel, "CONT_LBL"},
            {ResourceContentType.ContentOLH, "CONT_OLH"},
            {ResourceContentType.ContentText, "CONT_TXT"},
            {ResourceContentType.TabError, "TAB_ERR"},
            {ResourceContentType.TabLabel, "TAB_LBL"},
            {ResourceContentType.TabOLH, "TAB_OLH"},
            {ResourceContentType.ContentToolTip, "CONT_TT"},
            {ResourceContentType.TabText, "TAB_TXT"},
            {ResourceContentType.TabToolTip, "TAB_TT"},
        };

        /// <summary>
        /// Defaults to the shared ReadersCommon resources; the second constructor replaces it,
        /// which changes text lookups but not topic lookups.
        /// </summary>
        private readonly ResourceManager _resourceManager = Resources.ResourceManager;

        public ResourceHelper()
        {
        }

        public ResourceHelper(ResourceManager resourceManager)
        {
            _resourceManager = resourceManager;
        }

        public ParameterSuite GetHelpParameterSuiteForSettingsTab(string settingsTabTypeResourceKey, ISMPReaderSettings settings)
        {
            return HelpParameterSuiteForSettingsTab(this, settingsTabTypeResourceKey, settings);
        }

        /// <summary>
        /// Example: a plate kinetic absorbance setting with tab key WAVELENGTH gives prefix
        /// Settings_KINABS, metadata key Settings_KINABS_WAVELENGTH, and text keys
        /// Settings_KINABS_WAVELENGTH_HDR_TXT and Settings_KINABS_WAVELENGTH_CONT_TXT.
        /// </summary>
        public static ParameterSuite HelpParameterSuiteForSettingsTab(IResourceHelper resourceHelper, string settingsTabTypeResourceKey, ISMPReaderSettings settings)
        {
            // The prefix lookup and the text lookups sit outside the try block, so their
            // exceptions reach the caller.
            string instrumentSettingsResourceKey = resourceHelper.GetResourceKeyPrefixForInstrumentSettings(settings);
            string metadataResourceKey = String.Format(CultureInfo.InvariantCulture, "{0}_{1}", instrumentSettingsResourceKey, settingsTabTypeResourceKey);

            ParameterSuite parameterSuite = new ParameterSuite(
                resourceHelper.HelpInformationResourceHelperGetString("HelpParameterSuiteID"));
            ValueParameter valueParameter = new ValueParameter(null,
                    resourceHelper.HelpInformationResourceHelperGetString("HelpValueParameterID"),
                    resourceHelper.HelpInformationResourceHelperGetString(String.Format(CultureInfo.InvariantCulture, "{0}_{1}", metadataResourceKey, ResourceTypeResourceKeyMap[ResourceContentType.HeaderText])),
                    resourceHelper.HelpInformationResourceHelperGetString(String.Format(CultureInfo.InvariantCulture, "{0}_{1}", metadataResourceKey, ResourceTypeResourceKeyMap[ResourceContentType.ContentText])),
                    String.Empty);

            // add this after setting ValueParameter text because only that part of the code can throw exceptions
            // which we catch in this method
            try
            {
                // The topic id is read under the same HDR_TXT key as the header text, but from the
                // topic resources. If this lookup or AddParameter throws, the parameter is never
                // added and the suite is returned without it.
                valueParameter.HelpTopicId = resourceHelper.ContextSensitiveTopicHelperGetString(String.Format(CultureInfo.InvariantCulture, "{0}_{1}", metadataResourceKey, ResourceTypeResourceKeyMap[ResourceContentType.HeaderText]));
                parameterSuite.AddParameter(valueParameter);
            }
            catch (Exception)
            {
                // failure to get help text should not cause the method to fail, let the help label get set to blank in this case
            }

            return parameterSuite;
        }

        /// <summary>
        /// Concatenates three map values with no separator: Settings_ + KIN + ABS gives
        /// Settings_KINABS, and a cuvette fluorescence spectrum gives CuvSettings_SPECFL.
        /// </summary>
        public string GetResourceKeyPrefixForInstrumentSettings(ISMPReaderSettings settings)
        {
            return String.Format(CultureInfo.InvariantCulture, "{0}{1}{2}",
                SettingTypeResourceKeyMap[settings.SettingsType],
                ReadTypeResourceKeyMap[settings.ReadType],
                ReadModeResourceKeyMap[settings.ReadMode]
                );
        }

        public string HelpInformationResourceHelperGetString(string resourceName)
        {
            // ResourceManager.GetString returns null for a name it cannot find, so missing text
            // comes back as null.
            return _resourceManager.GetString(resourceName);
        }

        public string ContextSensitiveTopicHelperGetString(string resourceName)
        {
            // Always uses ReadersHelpTopicResources, whatever ResourceManager was given to the
            // constructor.
            return ReadersHelpTopicResources.ResourceManager.GetString(resourceName); 
        }
    }
}
