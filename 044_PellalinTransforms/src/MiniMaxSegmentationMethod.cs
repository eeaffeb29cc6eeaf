/*
 * Lists three ways a segmentation can be chosen to run.
 */
namespace Pellalin.Transforms
{
    public enum MiniMaxSegmentationMethod
    {
        MachineLearning,
        LocalThreshold,
        CellThreshold,
    }
}
