using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.CommonSettingsComponents.Properties;
using SoftMaxPro.Readers.SettingsModel;
using ReadersHelpTopicResources = SoftMaxPro.Readers.CommonSettingsComponents.Properties.ReadersHelpTopicResources;
using ReadersCommonResources = SoftMaxPro.ReadersCommon.Properties.Resources;

namespace SoftMaxPro.Readers.CommonSettingsComponents
{
    /// <summary>Class ResourceHelper</summary>
    public class ResourceHelper : IResourceHelper
    {
        /// <summary>
        /// The default manager reads the shared ReadersCommon resources, not this assembly's
        /// Properties.Resources, so help keys must exist in that shared table.
        /// </summary>
        private readonly ResourceManager _resourceManager = ReadersCommonResources.ResourceManager;

        /// <summary>Constructor of the ResourceHelper object</summary>
        public ResourceHelper()
        {
        }

        /// <summary>Constructor of the ResourceHelper object with designated resource manager</summary>
        /// <param name="resourceManager">Designated resource manager.</param>
        public ResourceHelper(ResourceManager resourceManager)
        {
            // This replaces the default manager without a null check. A null here only fails
            // later, when HelpInformationResourceHelperGetString is first called.
            _resourceManager = resourceManager;
        }

        /// <summary>Method called for getting the help ParameterSuite for a setting tab.</summary>
        /// <param name="settingsTabTypeResourceKey">A string indicating the resource key for the setting tab.</param>
        /// <param name="settings">Instrument reader settings include settings, cuvette setting, read type and read mode.</param>
        public ParameterSuite GetHelpParameterSuiteForSettingsTab(string settingsTabTypeResourceKey, ISMPReaderSettings settings)
        {
            // This delegates to the static overload so other IResourceHelper implementations can
            // build the same help suite with their own lookups.
            return HelpParameterSuiteForSettingsTab(this, settingsTabTypeResourceKey, settings);
        }

        /// <summary>Shared method for getting the help ParameterSuite for a setting tab.</summary>
        /// <param name="resourceHelper">Resource helper for reading resources.</param>
        /// <param name="settingsTabTypeResourceKey">A string indicating the resource key for the setting tab.</param>
        /// <param name="settings">Instrument reader settings include settings, cuvette setting, read type and read mode.</param>
        public static ParameterSuite HelpParameterSuiteForSettingsTab(IResourceHelper resourceHelper, string settingsTabTypeResourceKey, ISMPReaderSettings settings)
        {
            // Example: Instrument, Endpoint and Absorbance give "Settings_EPABS". With a tab key
            // of "TIMING" the tab prefix becomes "Settings_EPABS_TIMING", and the header key
            // becomes "Settings_EPABS_TIMING_HDR_TXT".
            var prefix = resourceHelper.GetResourceKeyPrefixForInstrumentSettings(settings);
            var resourceKeyPrefixForTabSettings = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", prefix, settingsTabTypeResourceKey);
            // The suite is created before any lookup that can throw, so a usable, possibly empty
            // suite is always returned.
            var helpParameterSuite = new ParameterSuite(resourceHelper.HelpInformationResourceHelperGetString("HelpParameterSuiteID"));

            // ResourceManager.GetString returns null for a missing key, so the header and content
            // text can be null without any error here.
            var helpInformation = new ValueParameter(
                null,
                resourceHelper.HelpInformationResourceHelperGetString("HelpValueParameterID"),
                resourceHelper.HelpInformationResourceHelperGetString(string.Format(CultureInfo.InvariantCulture, "{0}_{1}", resourceKeyPrefixForTabSettings, ResourceTypeResourceKeyMap[ResourceContentType.HeaderText])),
                resourceHelper.HelpInformationResourceHelperGetString(string.Format(CultureInfo.InvariantCulture, "{0}_{1}", resourceKeyPrefixForTabSettings, ResourceTypeResourceKeyMap[ResourceContentType.ContentText])),
                "");
            // The parameter is added only after the help topic lookup returns. If that lookup
            // throws, the suite is returned with no parameters, and the header and content strings
            // already read are discarded.
            try
            {
                // The topic ID is looked up under the same header-text key, but in the help topic
                // resources rather than in the help text table.
                helpInformation.HelpTopicId = resourceHelper.ContextSensitiveTopicHelperGetString(string.Format(CultureInfo.InvariantCulture, "{0}_{1}", resourceKeyPrefixForTabSettings, ResourceTypeResourceKeyMap[ResourceContentType.HeaderText]));
                helpParameterSuite.AddParameter(helpInformation);
            }
            catch (Exception)
            {
                // May not be any help topic IDs for this control.
            }
            
            return helpParameterSuite;
        }

        /// <summary>Shared method for getting the resource key prefix for the current settings</summary>
        /// <param name="settings">Instrument reader settings include settings, cuvette setting, read type and read mode.</param>
        public string GetResourceKeyPrefixForInstrumentSettings(ISMPReaderSettings settings)
        {
            // The parts are joined with no separator, so the "_" after the settings kind comes
            // from SettingTypeResourceKeyMap itself. The cast throws InvalidCastException for
            // settings that are not ReaderSettingsBase. A settings kind, read type or read mode
            // missing from its map throws KeyNotFoundException.
            return string.Format(CultureInfo.InvariantCulture,
               "{0}{1}{2}",
               SettingTypeResourceKeyMap[settings.SettingsType],
               ReadTypeResourceKeyMap[settings.ReadType],
               ReadModeResourceKeyMap[settings.ReadMode]);
        }

        #region Data members

        /// <summary>Collection to keep track of the read type and corresponding resource keys</summary>
        public static readonly Dictionary<ReadType, string> ReadTypeResourceKeyMap = new Dictionary<ReadType, string>
        {
            { ReadType.Endpoint, "EP" },
            { ReadType.Kinetic, "KIN" },
            { ReadType.Spectrum, "SPEC" },
            { ReadType.WellScan, "WS" },
            { ReadType.MembraneScan, "MS" }
        };

        /// <summary>Collection to keep track of the read mode and corresponding resource keys</summary>
        public static readonly Dictionary<ReadMode, string> ReadModeResourceKeyMap = new Dictionary<ReadMode, string>
        {
            { ReadMode.Absorbance, "ABS" },
            { ReadMode.Fluorescence, "FL" },
            { ReadMode.FluorescencePolarization, "FP" },
            { ReadMode.Luminescence, "LUM" },
            { ReadMode.TimeResolved, "TRF" }
        };

        /// <summary>Collection to keep track of the tab type and corresponding resource keys</summary>
        public static readonly Dictionary<ReaderSettingsTabType, string> SettingsTabTypeResourceKeyMap = new Dictionary<ReaderSettingsTabType, string>
        {
            { ReaderSettingsTabType.MoreSettings, "MORESETTINGS" },
            { ReaderSettingsTabType.PathCheck, "PATHCHECK" },
            { ReaderSettingsTabType.PlateType, "PLATETYPE" },
            { ReaderSettingsTabType.PmtOptics, "PMTOPTICS" },
            { ReaderSettingsTabType.ReadArea, "READAREA" },
            { ReaderSettingsTabType.Automix, "SHAKE" },
            { ReaderSettingsTabType.SpeedRead, "SPEEDREAD" },
            { ReaderSettingsTabType.Timing, "TIMING" },
            { ReaderSettingsTabType.TimeResolvedSettings, "TRF" },
            { ReaderSettingsTabType.WellScanSetting, "WSSET" },
            { ReaderSettingsTabType.Wavelength, "WAVELENGTH" }
        };

        /// <summary>Collection to keep track of the setting type and corresponding resource keys</summary>
        public static readonly Dictionary<SettingsType, string> SettingTypeResourceKeyMap = new Dictionary<SettingsType, string>
        {
            { SettingsType.Plate, "Settings_" },
            { SettingsType.Cuvette, "CuvSettings_" }
        };

        /// <summary>Collection to keep track of the resource types and corresponding resource keys</summary>
        public static readonly Dictionary<ResourceContentType, string> ResourceTypeResourceKeyMap = new Dictionary<ResourceContentType, string>
        {
            { ResourceContentType.HeaderError, "HDR_ERR" },
            { ResourceContentType.HeaderLabel, "HDR_LBL" },
            { ResourceContentType.HeaderOLH, "HDR_OLH" },
            { ResourceContentType.HeaderText, "HDR_TXT" },
            { ResourceContentType.HeaderToolTip, "HDR_TT" },
            { ResourceContentType.ContentError, "CONT_ERR" },
            { ResourceContentType.ContentLabel, "CONT_LBL" },
            { ResourceContentType.ContentOLH, "CONT_OLH" },
            { ResourceContentType.ContentText, "CONT_TXT" },
            { ResourceContentType.TabError, "TAB_ERR" },
            { ResourceContentType.TabLabel, "TAB_LBL" },
            { ResourceContentType.TabOLH, "TAB_OLH" },
            { ResourceContentType.ContentToolTip, "CONT_TT" },
            { ResourceContentType.TabText, "TAB_TXT" },
            { ResourceContentType.TabToolTip, "TAB_TT" }

        };

        #endregion

        /// <summary>
        /// This returns null when the key is absent, and looks up under the current UI culture.
        /// </summary>
        public string HelpInformationResourceHelperGetString(string resourceName)
        {
            return _resourceManager.GetString(resourceName);
        }

        /// <summary>
        /// This always reads the help topic table, whatever manager was passed to the constructor.
        /// It returns null for an absent key.
        /// </summary>
        public string ContextSensitiveTopicHelperGetString(string resourceName)
        {
            return ReadersHelpTopicResources.ResourceManager.GetString(resourceName);
        }
    }
}
