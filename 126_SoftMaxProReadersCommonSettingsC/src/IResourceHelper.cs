/*
 * Defines enumerations that label resource content kinds and reader settings tabs. Also defines
 * the interface settings screens use to look up help parameter suites, instrument-specific
 * resource key prefixes, and help strings by resource name.
 */
using SoftMaxPro.Readers.SettingsModel;
using GALRARIX.Utilities;

namespace SoftMaxPro.Readers.CommonSettingsComponents
{
    public enum ResourceContentType { HeaderText, ContentText, TabText, HeaderToolTip, ContentToolTip, TabToolTip, HeaderLabel, ContentLabel, TabLabel, HeaderOLH, ContentOLH, TabOLH, HeaderError, ContentError, TabError };
    public enum ReaderSettingsTabType
    {
        ReadArea, MoreSettings, PathCheck, PlateType, PmtOptics, Automix, SpeedRead, Timing, TimeResolvedSettings, WellScanSetting, Wavelength
    };
    public interface IResourceHelper
    {
        /// <summary>
        /// The current settings are passed in along with the tab key, so the returned help suite
        /// can vary with the instrument.
        /// </summary>
        ParameterSuite GetHelpParameterSuiteForSettingsTab(string tabTypeResourceKey, ISMPReaderSettings settings);
        string GetResourceKeyPrefixForInstrumentSettings(SoftMaxPro.Readers.SettingsModel.ISMPReaderSettings settings);
        string HelpInformationResourceHelperGetString(string resourceName);
        string ContextSensitiveTopicHelperGetString(string resourceName);
    }
}
