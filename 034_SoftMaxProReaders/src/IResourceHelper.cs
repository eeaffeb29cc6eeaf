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
        // Names the iD5 plug-in (084) uses.
        FluorescencePolarization = 20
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
