namespace SoftMaxPro.LMBPlugIn
{
    /// <summary>
    /// Fixed strings of the plug-in: command ids, parameter ids, app-setting keys, log formats and
    /// the name parts that tell other readers' settings types apart.
    /// </summary>
    internal static class StringConstants
    {
        // Reader commands, named as the Paradigm plug-in names them.
        internal const string Const_CommandOpenSettings = "OpenSettings";
        internal const string Const_Instrument = "Instrument";
        internal const string Const_CommandIncubator = "Incubator";
        internal const string Const_CommandInternalDrawer = "InternalDrawer";
        internal const string Const_CommandInfo = "Info";
        internal const string Const_CommandDiagnosticsMode = "DiagnosticsMode";

        // Parts of the settings type names of the readers whose settings can be converted.
        internal const string Const_InstrumentSpectraMaxM2 = "SpectraMaxM2";
        internal const string Const_InstrumentSpectraMaxM3 = "SpectraMaxM3";
        internal const string Const_InstrumentSpectraMaxM4 = "SpectraMaxM4";
        internal const string Const_InstrumentSpectraMaxM5 = "SpectraMaxM5";
        internal const string Const_InstrumentSpectraMax190 = "SpectraMax190";
        internal const string Const_InstrumentVersaMax = "VersaMax";
        internal const string Const_InstrumentSpectraMax340 = "SpectraMax340";
        internal const string Const_InstrumentEmax = "Emax";
        internal const string Const_InstrumentVmax = "Vmax";
        internal const string Const_InstrumentGemini = "Gemini";
        internal const string Const_InstrumentParadigm = "Paradigm";
        internal const string Const_InstumentFilterMax = "FilterMax";
        internal const string Const_InstumentSpectraMaxPlus384 = "SpectraMaxPlus384";

        // Method parameters.
        internal const string Const_ReadModexID = "ReadModex";
        internal const string Const_ReadSettingsID = "ReadSettings";
        internal const string Const_Mono = "MONO";
        internal const string Const_SelectableWavelength = "Selectable Wavelength";

        // Analysis output names and the accessor names they are shown under.
        internal const string Const_TotalArea = "Total Area";
        internal const string Const_CoveredArea = "Covered Area";
        internal const string Const_TotalIntegratedIntensity = "Total Integrated Intensity";
        internal const string Const_ExpressionInImage = "Expression In Image";

        // A device message holding the time-out text is reported as the transport error.
        internal const string Const_TimeOut = "TimeOut";
        internal const string Const_FT_IO_ERROR = "FT_IO_ERROR";

        internal const string Const_AppSettingsDisablePlateHeightWarning = "DisablePlateHeightWarning";

        /// <summary>
        /// Temporary image file: {0} the image's guid, {1} its name suffix.
        /// </summary>
        internal const string Const_TempImageName = "{0}_{1}.tif";

        internal const string Const_LoggingComponentInErrorState = "{0}: the component is in an error state.";
        internal const string Const_LoggingWaitForLMBTimeOut = "Waiting for the LMB timed out after {0} ms.";

        internal const string Const_AssemblyNameParam = "assemblyName";
        internal const string Const_AssemblyPathParam = "assemblyPath";
    }
}
