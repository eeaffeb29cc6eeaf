/*
 * Turns an int array of histogram counts into a stepped outline of points for a WPF path.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace BelleRo.NX.DataVisualizationControls
{
    public class PathPointConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var histogramData = value as int[];
            PointCollection pointValues = null;
            if (histogramData != null)
            {
                // The outline starts and ends on the baseline so the shape can be closed and
                // filled.
                pointValues = new PointCollection {new Point(0,0)};

                var xValue = 0;
                var numValues = histogramData.Length;
                for (var i = 0; i < numValues; i++)
                {
                    // Y is negated so that bars rise upward. Each count gives two points so every
                    // bin is a flat step one unit wide: [3,5] gives
                    // (0,0),(0,-3),(1,-3),(1,-5),(2,-5),(2,0).
                    pointValues.Add(new Point(xValue, -histogramData[i]));
                    pointValues.Add(new Point(xValue + 1, -histogramData[i]));
                    xValue++;
                }
                pointValues.Add(new Point(xValue, 0));
            }
            return pointValues;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //Never called!
            throw new NotSupportedException("ConvertBack should never be called");
        }
        #endregion
    }
}
