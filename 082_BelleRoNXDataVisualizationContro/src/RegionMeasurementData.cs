/*
 * Holds one region's length, breadth and intensity above background, set once through the
 * constructor and read-only afterwards.
 */
namespace BelleRo.NX.DataVisualizationControls
{
    public class RegionMeasurementData
    {
        public double RegionLength { get; private set; }
        public double RegionBreadth { get; private set; }
        public int IntensityAboveBackground { get; private set; }

        public RegionMeasurementData(double regionLength, double regionBreadth, int intensityAboveBackground)
        {
            RegionLength = regionLength;
            RegionBreadth = regionBreadth;
            IntensityAboveBackground = intensityAboveBackground;
        }
    }
}
