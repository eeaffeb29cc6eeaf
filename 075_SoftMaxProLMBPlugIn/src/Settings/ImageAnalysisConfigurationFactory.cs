/*
 * Gives the default image analysis configuration suite: a new wrapper built from an empty string
 * on every call.
 */
using SoftMaxPro.Utilities;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    public static class ImageAnalysisConfigurationFactory
    {
        public static IAnalysisConfigurationSuite DefaultConfiguration()
        {
            return new AnalysisConfigurationSuiteWrapper(string.Empty);
        }
    }
}
