using Pellalin.Analysis.Logic;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.Settings;

namespace SoftMaxPro.LMBPlugIn
{
    /// <summary>
    /// The plug-in's view of an image-analysis configuration: a configuration string of the
    /// analysis engine read into its suite, with the region-of-interest questions the settings
    /// ask. ToString gives the configuration string back.
    /// </summary>
    internal class AnalysisConfigurationSuiteWrapper : IAnalysisConfigurationSuite
    {
        private readonly AnalysisConfigurationSuite _suite;

        /// <summary>
        /// An empty configuration stands for the default analysis (cell proliferation).
        /// </summary>
        internal AnalysisConfigurationSuiteWrapper(string configuration)
        {
            _suite = string.IsNullOrEmpty(configuration)
                ? AnalysisConfigurationSuite.GetDefaultAnalysisConfigurationSuite(new PellalinSystems.AnalysisInputParameters())
                : AnalysisConfigurationSuite.GetAnalysisFromConfiguration(configuration);
        }

        /// <summary>
        /// The default analysis for the given channels.
        /// </summary>
        internal AnalysisConfigurationSuiteWrapper(IAnalysisInputParameters analysisInputParameters)
        {
            _suite = AnalysisConfigurationSuite.GetDefaultAnalysisConfigurationSuite(analysisInputParameters);
        }

        internal bool IsROIModeAvailable
        {
            get { return _suite.AreRoisSupported; }
        }

        internal bool IsROISpecified()
        {
            return _suite.IsRoiSpecified;
        }

        internal void ResetROI()
        {
            _suite.ResetRoi();
        }

        /// <summary>
        /// Two configurations are the same when they read into the same configuration string.
        /// </summary>
        internal static bool AreAnalysisConfigSame(string configuration, string otherConfiguration)
        {
            return string.Equals(new AnalysisConfigurationSuiteWrapper(configuration).ToString(),
                                 new AnalysisConfigurationSuiteWrapper(otherConfiguration).ToString());
        }

        public override string ToString()
        {
            return _suite.GetConfigurationString();
        }
    }
}
