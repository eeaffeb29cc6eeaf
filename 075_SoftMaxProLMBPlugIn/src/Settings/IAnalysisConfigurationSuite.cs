/*
 * Marks an analysis configuration suite, whose only declared member is a string form.
 */
namespace SoftMaxPro.LMBPlugIn.Settings
{
    public interface IAnalysisConfigurationSuite
    {
        string ToString();
    }
}
