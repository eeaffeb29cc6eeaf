/*
 * Holds the chart series built from graph options and offers helpers that subclasses use to turn
 * bar points into colored chart points, empty slots and error values. Subclasses add series
 * through AddNumericSeries and finish with CheckForEmptySeries. UpdateCustomAliasNames renames a
 * series and records the new name as the custom X-axis label for the selected axis type.
 */
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Resources.Appearance;
using SoftMaxPro.ViewController;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace SoftMaxProApp
{
    public class NumericSeriesCollection : INumericSeriesCollection
    {
        #region Fields

        protected readonly IGraphOptions GraphOptions;
        private readonly List<NumericSeries> mNumericSeriesCollection = new List<NumericSeries>();

        #endregion Fields


        #region Constructors

        public NumericSeriesCollection(IGraphOptions graphOptions)
        {
            if (graphOptions == null)
            {
                throw new ArgumentNullException(nameof(graphOptions));
            }

            GraphOptions = graphOptions;
        }

        #endregion Constructors


        #region Properties

        public IEnumerable<NumericSeries> SeriesCollection { get { return mNumericSeriesCollection; } }

        #endregion // Properties


        #region Public Methods

        /// <summary>
        /// Finds the X value behind the series label: a label that is already a custom name maps
        /// back to its stored value, and any other label is parsed, so "2.5" gives 2.5; a label
        /// that fails to parse leaves x at 0.
        /// </summary>
        public virtual void UpdateCustomAliasNames(string text, Box box)
        {
            if (box != null && box.Series != null)
            {
                double x;

                double? dataPoint = GraphOptions.GetCustomXAxisLabelValue(box.Series.Label, GraphOptions.SelectedAxisType.Name);
                
                if (!dataPoint.HasValue)
                {
                    double.TryParse(box.Series.Label, out x);
                }
                else
                {
                    x = dataPoint.Value;
                }

                GraphOptions.AddCustomXAxisLabel(x, text, GraphOptions.SelectedAxisType.Name);
                box.Series.Label = text;
            }
        }

        #endregion // Public Methods

        #region Helper Methods

        protected void AddNumericSeries(NumericSeries series)
        {
            mNumericSeriesCollection.Add(series);
        }

        protected Infragistics.UltraChart.Resources.Appearance.PaintElement GetPaintElementForSeries(Color color)
        {
            // Carries the WPF color's alpha, red, green and blue values over to a System.Drawing
            // color.
            Infragistics.UltraChart.Resources.Appearance.PaintElement pe = new Infragistics.UltraChart.Resources.Appearance.PaintElement(System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B));
            return pe;
        }

        protected double GetErrorValue(IGraphPlotVM plot, System.Windows.Point point)
        {
            // Takes the first error entry whose point equals this one exactly; with no match, the
            // result is 0.
            return plot.ErrorTraceInfo.Where(x => x.DataValue == point).Select(x => x.ErrorValue).FirstOrDefault();
        }

        protected Infragistics.UltraChart.Resources.Appearance.NumericDataPoint GetEmptyNumericDataPoint()
        {
            return new Infragistics.UltraChart.Resources.Appearance.NumericDataPoint(0, string.Empty, true);
        }

        protected Infragistics.UltraChart.Resources.Appearance.NumericDataPoint GetNumericDataPoint(BarGraphPoint series)
        {
            // The Y value becomes the bar height; Label may be null when the point was made
            // without one.
            Infragistics.UltraChart.Resources.Appearance.NumericDataPoint numeric = new Infragistics.UltraChart.Resources.Appearance.NumericDataPoint(series.DataValue.Y, series.Label, false);
            numeric.PE = GetPaintElementForSeries(series.Color);
            return numeric;
        }

        protected void CheckForEmptySeries()
        {
            // Adds a single series with one empty point so the collection is never empty.
            if (!mNumericSeriesCollection.Any())
            {
                NumericSeries series = new Infragistics.UltraChart.Resources.Appearance.NumericSeries();
                series.Points.Add(GetEmptyNumericDataPoint());
                mNumericSeriesCollection.Add(series);
            }
        }

        #endregion
    }
}
