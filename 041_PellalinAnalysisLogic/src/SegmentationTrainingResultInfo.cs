/*
 * Holds the result of segmentation training: pixel area calibration, total pixel count and the
 * training parameters. All three are set once in the constructor and cannot be changed afterwards,
 * since their setters are private.
 */
namespace Pellalin.Analysis.Logic
{
    using Pellalin.Transforms;

    public class SegmentationTrainingResultInfo
    {
        public double PixelAreaCalibration { get; private set; }

        public int TotalPixelCount { get; private set; }

        public SegmentationTrainingParameters SegmentationTrainingParameters { get; private set; }

        public SegmentationTrainingResultInfo(double pixelAreaCalibration, int totalPixelCount, SegmentationTrainingParameters segmentationTrainingParameters)
        {
            SegmentationTrainingParameters = segmentationTrainingParameters;
            PixelAreaCalibration = pixelAreaCalibration;
            TotalPixelCount = totalPixelCount;
        }
    }
}
