using Pellalin.Analysis.Logic.AnalysisSettings;

namespace SoftMaxPro.LMBPlugIn
{
    /// <summary>
    /// LMB specific implmentation of the ISettingParser interface
    /// </summary>
    internal class ImageAnalysisSettingParser : ISettingParser
    {
        /// <summary>
        /// Parses the settings and the settings from the setting parsers
        /// </summary>
        /// <param name="settings">The settings in a string</param>
        /// <returns>A collection of setting attributes</returns>
        public ISettingsAttribute ParseSettings(string settings)
        {
            return AnalysisSettingsParser.ParseAnalysisSettings(settings);
        }
    }

    /// <summary>
    /// A Helper class that manages what setting parser is outstanding
    /// </summary>
    internal static class AnalysisSettingParserFactory
    {
        /// <summary>
        /// static property for the the setting parser
        /// defaults tho the AnalysisSettingsParser
        /// </summary>
        internal static ISettingParser SettingParser
        {
            // The default parser is installed the first time it is read, and again whenever the
            // setter is given null.
            get { return s_current ?? (s_current = s_imageAnalysisSettingsParser); }
            // Lets another parser be put in place of the default, for example in tests; null
            // brings back the default.
            set { s_current = value; }
        }
        private static ISettingParser s_current;
        private static readonly ISettingParser s_imageAnalysisSettingsParser = new ImageAnalysisSettingParser();
    }
}
