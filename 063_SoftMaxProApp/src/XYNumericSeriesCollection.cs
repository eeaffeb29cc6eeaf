using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources.Appearance;
using Microsoft.Practices.EnterpriseLibrary.Common.Utility;
using SoftMaxPro.ViewController;

namespace SoftMaxProApp
{

    /// <summary>
    /// Deriving Numeric Series Collection for XY Graph 
    /// </summary>
    public class XYNumericSeriesCollection : NumericSeriesCollection
    {
        private readonly IEnumerable<IGraphPlotVM> mPlots;
        private double mXInterval;
        private bool mShowAllIntervals;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="graphOptions"></param>
        /// <param name="plots"></param>
        public XYNumericSeriesCollection(IGraphOptions graphOptions, IEnumerable<IGraphPlotVM> plots)
            : base(graphOptions)
        {
            mPlots = plots;
            SetupNumericCollection();
        }

        /// <summary>
        /// Setup Numeric Series Collections
        /// </summary>
        private void SetupNumericCollection()
        {
            mXInterval = GraphOptions.GraphAxisDetails.XInterval;
            mShowAllIntervals = GraphOptions.GraphAxisDetails.ShowAllIntervalLabels;
            var originalDataPoints = mPlots.SelectMany(
                plot => plot.Trace.GetPoints(),
                (plot, point) => new BarGraphPoint(point, point.X.ToString(CultureInfo.InvariantCulture), plot.Trace.Color, GetErrorValue(plot, point)))
                .ToList();

            if (originalDataPoints.Any())
            {
                var seriesGroups = GetSeriesToPlot(originalDataPoints).GroupBy(x => x.DataValue.X).ToList();
                int maxBasedOnTotal = seriesGroups.Max(series => series.Count());

                foreach (IGrouping<double, BarGraphPoint> seriesGroup in seriesGroups)
                {
                    double dataPointXValue = seriesGroup.Key;
                    var numericSeries = new BarGraphNumericSeries();
                    foreach (var graphDataPoint in seriesGroup)
                    {
                        numericSeries.Points.Add(GetXPositionedNumericDataPoint(graphDataPoint));
                        numericSeries.NumericData.Add(graphDataPoint);
                    }

                    int pointstoBeAdded = (maxBasedOnTotal - seriesGroup.Count());
                    Enumerable.Range(0, pointstoBeAdded)
                              .ForEach(
                                  x =>
                                  numericSeries.Points.Add(
                                      GetXPositionedNumericDataPoint(GetEmptyBarGraphPoint(dataPointXValue))));

                    if (originalDataPoints.Any(point => Math.Abs(point.DataValue.X - dataPointXValue) < double.Epsilon) || mShowAllIntervals)
                    {
                        numericSeries.Label = GetSeriesLabel(dataPointXValue);
                    }

                    AddNumericSeries(numericSeries);
                }
            }

            CheckForEmptySeries();
        }

        /// <summary>
        /// Get NumericDataPoint for GraphDataPoint, transparent when its Y value is zero
        /// </summary>
        /// <param name="graphDataPoint"></param>
        /// <returns></returns>
        private NumericDataPoint GetXPositionedNumericDataPoint(BarGraphPoint graphDataPoint)
        {
            if (Math.Abs(graphDataPoint.DataValue.Y) < double.Epsilon)
            {
                var emptyPoint = new NumericDataPoint(graphDataPoint.DataValue.Y, graphDataPoint.Label, true);
                emptyPoint.PE = new PaintElement(System.Drawing.Color.Transparent);
                return emptyPoint;
            }

            return GetNumericDataPoint(graphDataPoint);
        }

        /// <summary>
        /// Get Empty GraphDataPoint
        /// </summary>
        /// <param name="dataPointXValue">X Value</param>
        /// <returns>Empty GraphDataPoint</returns>
        private static BarGraphPoint GetEmptyBarGraphPoint(double dataPointXValue)
        {
            return new BarGraphPoint(new System.Windows.Point(dataPointXValue, 0), string.Empty, System.Windows.Media.Colors.Transparent, 0);
        }

        /// <summary>
        /// Select Points on the intervals to be plotted
        /// </summary>
        /// <param name="originalDataPoints">All Graph DataPoints</param>
        private IOrderedEnumerable<BarGraphPoint> GetSeriesToPlot(IEnumerable<BarGraphPoint> originalDataPoints)
        {
            double min = Math.Floor(originalDataPoints.Min(x => x.DataValue.X));
            double max = Math.Ceiling(originalDataPoints.Max(x => x.DataValue.X));
            IEnumerable<BarGraphPoint> emptyDataPoints = GenerateSequence(min, max, mXInterval).Select(GetEmptyBarGraphPoint);
            IEqualityComparer<BarGraphPoint> comparer = new XValueComparer();
            IEnumerable<BarGraphPoint> original = emptyDataPoints.Except(originalDataPoints, comparer).Union(originalDataPoints);
            return original.OrderBy(x => x.DataValue.X);
        }

        /// <summary>
        /// Get Series Label from DataPoint Value
        /// </summary>
        /// <param name="dataPoint">DataPoint X value</param>
        /// <returns>Custom X Axis Label else X Value</returns>
        private String GetSeriesLabel(double dataPoint)
        {
            string label = GraphOptions.GetCustomXAxisLabel(dataPoint, GraphOptions.SelectedAxisType.Name);
            if (string.IsNullOrEmpty(label))
            {
                return dataPoint.ToString("R");
            }
            return label;
        }

        /// <summary>
        /// Generate Sequence
        /// </summary>
        /// <param name="from">start of range</param>
        /// <param name="to">end of range</param>
        /// <param name="step">interval</param>
        /// <returns>range of values for given interval</returns>
        private static IEnumerable<double> GenerateSequence(double @from, double to, double step)
        {
            int precesion = GetPrecesion(step);
            
            if (step <= 0.0d)
            {
                step = step == 0.0d ? 1.0d : -step;
            }

            if (@from <= to)
            {
                double sequence = @from;
                while (sequence <= to)
                {
                    yield return Math.Round(sequence, precesion);
                    sequence += step;
                }
            }
            else
            {
                double sequence = @from;
                while (sequence >= to)
                {
                    yield return Math.Round(sequence, precesion);
                    sequence -= step;
                }
            }
        }

        private static int GetPrecesion(double interval)
        {
            return BitConverter.GetBytes(decimal.GetBits((decimal)interval)[3])[2];
        }

        private class XValueComparer : IEqualityComparer<BarGraphPoint>
        {
            #region Implementation of IEqualityComparer<in BarGraphPoint>

            /// <summary>
            /// Determines whether the specified objects are equal.
            /// </summary>
            /// <returns>
            /// true if the specified objects are equal; otherwise, false.
            /// </returns>
            /// <param name="x">The first object of type T to compare.</param><param name="y">The second object of type T to compare.</param>
            public bool Equals(BarGraphPoint x, BarGraphPoint y)
            {
                return Math.Abs(x.DataValue.X - y.DataValue.X) < double.Epsilon;
            }

            /// <summary>
            /// Returns a hash code for the specified object.
            /// </summary>
            /// <returns>
            /// A hash code for the specified object.
            /// </returns>
            /// <param name="obj">The <see cref="T:System.Object"/> for which a hash code is to be returned.</param><exception cref="T:System.ArgumentNullException">The type of <paramref name="obj"/> is a reference type and <paramref name="obj"/> is null.</exception>
            public int GetHashCode(BarGraphPoint obj)
            {
                return 0;
            }

            #endregion
        }

    }
}
