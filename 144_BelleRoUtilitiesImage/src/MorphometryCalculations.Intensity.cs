using System;
using System.Collections.Generic;

namespace BelleRo.Utilities.Image
{
    public partial class MorphometryCalculations
    {
        /// <summary>
        /// The index of each measurement in the array MeasureObject returns, in the order of
        /// ColumnNames.
        /// </summary>
        private enum MeasurementItem
        {
            ObjectID,
            TotalArea,
            HoleArea,
            ObjectArea,
            RelativeHoleArea,
            StandardAreaCount,
            Width,
            Height,
            CentroidX,
            CentroidY,
            IntensityCenterX,
            IntensityCenterY,
            IntegratedIntensity,
            AverageIntensity,
            IntensityStdDev,
            MinIntensity,
            MaxIntensity,
            Perimeter,
            ShapeFactor,
            FiberLength,
            FiberBreadth,
            Length,
            Orientation,
            Breadth,
            EllFormFactor,
            PixelCentroidX,
            PixelCentroidY,
            LineLength
        }

        /// <summary>
        /// Measures the pixels under the runs: the calibrated object area, the centroid in pixels,
        /// the intensity-weighted centre (calibrated) and the intensity statistics. The runs are
        /// local to the object; the offsets place them in the image.
        /// </summary>
        private void _CalculateAreaIntensityAndCentroid(Pixels16 pixels16, IEnumerable<PixelRun> runList, IList<double> measurementData, int offsetX, int offsetY)
        {
            long count = 0;
            double sumX = 0, sumY = 0;
            double sumIntensity = 0, sumSquares = 0;
            double weightedX = 0, weightedY = 0;
            double minimum = double.MaxValue, maximum = double.MinValue;

            foreach (var run in runList)
            {
                int y = run.Y + offsetY;
                for (int x = run.X + offsetX; x <= run.End + offsetX; x++)
                {
                    double value = pixels16.GetPixelValue(x, y);
                    count++;
                    sumX += x;
                    sumY += y;
                    sumIntensity += value;
                    sumSquares += value * value;
                    weightedX += value * x;
                    weightedY += value * y;
                    minimum = Math.Min(minimum, value);
                    maximum = Math.Max(maximum, value);
                }
            }

            if (count == 0)
            {
                return;
            }

            double average = sumIntensity / count;
            measurementData[(int)MeasurementItem.ObjectArea] = _CalibratedArea(count);
            measurementData[(int)MeasurementItem.PixelCentroidX] = sumX / count;
            measurementData[(int)MeasurementItem.PixelCentroidY] = sumY / count;
            measurementData[(int)MeasurementItem.IntegratedIntensity] = sumIntensity;
            measurementData[(int)MeasurementItem.AverageIntensity] = average;
            measurementData[(int)MeasurementItem.IntensityStdDev] = Math.Sqrt(Math.Max(0, sumSquares / count - average * average));
            measurementData[(int)MeasurementItem.MinIntensity] = minimum;
            measurementData[(int)MeasurementItem.MaxIntensity] = maximum;
            // A dark object has no intensity centre of its own, so its pixel centroid stands in.
            measurementData[(int)MeasurementItem.IntensityCenterX] = _CalibratedX(sumIntensity > 0 ? weightedX / sumIntensity : sumX / count);
            measurementData[(int)MeasurementItem.IntensityCenterY] = _CalibratedY(sumIntensity > 0 ? weightedY / sumIntensity : sumY / count);
        }
    }
}
