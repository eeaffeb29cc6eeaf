/*
 * Identifies the reader settings tabs with fixed values from zero to three.
 */
namespace SoftMaxPro.LMBPlugIn
{
    public enum LmbReaderSettingsTabType
    {
        WellArea = 0,
        ImageSetup = 1,
        ImageAnalysis = 2,
        RegionOfInterest = 3
    }
}
