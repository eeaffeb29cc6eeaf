/*
 * Segmentation settings for the local-threshold method, holding a width range and an intensity,
 * with SegmentationMethod fixed at construction.
 */
namespace Pellalin.Transforms
{
    public class LocalThresholdSegmentationConfiguration : SegmentationConfigurationBase
    {
        public double MinWidth { get; set; }

        public double MaxWidth { get; set; }

        public int Intensity { get; set; }

        public LocalThresholdSegmentationConfiguration()
        {
            this.SegmentationMethod = MiniMaxSegmentationMethod.LocalThreshold;
        }
    }
}
