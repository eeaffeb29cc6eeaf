using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Represents the tab to display on settings editor.
    /// </summary>
    public enum ReaderSettingsTabType
    {
        /// <summary>
        /// One value for each tab the settings editor can show.
        /// </summary>
        ReadArea,
        MoreSettings,
        PathCheck,
        PlateType,
        PmtOptics,
        Automix,
        SpeedRead,
        Timing,
        TimeResolvedSettings,
        WellScanSetting,
        Wavelength,
        // Names the Paradigm plug-in (086) uses.
        KineticSettings = 12,
        Membrane = 13,
        Mixer = 14,
        PMT = 15,
        PlateDescriptor = 16,
        SensitivitySettings = 17,
        TuneWavelengthSettingsTab = 18,
        WellScan = 19,
        // Names the FilterMax plug-in (096) uses.
        AbsorbanceWavelength = Wavelength,
        FilterMaxWavelengthTab = Wavelength,
        OtherSettings = MoreSettings,
        MaxlinePmtTab = PmtOptics,
        PlateDescriptors = PlateType,
        PlugInProtocolSpecificTab_1 = Automix,
        PlugInProtocolSpecificTab_5 = WellScanSetting,
        // Names the LMB plug-in (075) uses.
        ReadAreaTab = ReadArea, Sensitivity = PmtOptics, WavelengthSetup = Wavelength,
        // Names the LMB acquisition-plan manager (110) uses.
        Wavelengths = Wavelength, IntegrationTime = PmtOptics, Shake = Automix, Speed = SpeedRead,
        // Names the iD5 plug-in (084) uses.
        WavelengthSettings = Wavelength, FluorescencePolarization = 20
    }

    /// <summary>
    /// Supported resouce content type
    /// </summary>
    public enum ResourceContentType
    {
        /// <summary>
        /// Header, content and tab each come in text, tooltip, label, online-help and error forms.
        /// </summary>
        HeaderText,
        ContentText,
        TabText,
        HeaderToolTip,
        ContentToolTip,
        TabToolTip,
        HeaderLabel,
        ContentLabel,
        TabLabel,
        HeaderOLH,
        ContentOLH,
        TabOLH,
        HeaderError,
        ContentError,
        TabError,
        // Names the Paradigm plug-in (086) uses.
        HelpImage = 16,
        HelpLabel = 17,
        // Names the FilterMax plug-in (096) uses. Help text and link take the header and content texts.
        Help = HeaderText,
        HelpButtonUrl = ContentText,
        // Names the LMB plug-in (075) uses. The help text and summary take the header and content texts.
        SecondaryResourceKeyPostfix = HeaderText, SummaryResourceKeyPostfix = ContentText
    }

    /// <summary>
    /// Resource helper is an asset that every maker model need to supply and it is used
    /// to populate the dynamic help window.
    /// </summary>
    public interface IResourceHelper
    {
        /// <summary>
        /// This string is used to indicating the string to load from the z-resource dll for resources named 
        /// 'UniqueType'SettingsTab_'ContentType' where 'UniqueType' is a concatenated name of the reader type as specified 
        /// in the ReaderType enumeration, and 'ContentLabel' is a concatenated name of the ContentType enumeration.
        /// This ensures that the automatically generating resource string field by Visual Studio will not conflict
        /// </summary>
        ParameterSuite GetHelpParameterSuiteForSettingsTab(string tabTypeResourceKey, ISMPReaderSettings settings);

        /// <summary>
        /// Gets key prefix for displayed instrument settings
        /// </summary>
        string GetResourceKeyPrefixForInstrumentSettings(ISMPReaderSettings settings);

        /// <summary>
        /// Helper to retrieve the help information resource string from the reader DLL resource
        /// </summary>
        string HelpInformationResourceHelperGetString(string resourceName);

        /// <summary>
        /// Helper to retrieve the context sensitive help resource string from the reader DLL resource
        /// </summary>
        string ContextSensitiveTopicHelperGetString(string resourceName);
    }
}
