/*
 * Holds string identifiers for transforms. The two TL identifiers include a "MachineLearning."
 * prefix, while the three Pellalin identifiers are bare names.
 */
namespace Pellalin.Transforms
{
    public static class UniqueMiniMaxTransformIds
    {
        // Transform Ids
        public const string TLConfluency = "MachineLearning.TLConfluency";
        public const string TLCountCells = "MachineLearning.TLCountCells";
        public const string PellalinCountCells = "PellalinCountCells";
        public const string PellalinSegmentationTransform = "PellalinSegmentationTransform";
        public const string SimpleSegmentation = "PellalinSimpleSegmentationTransform";
    }
}
