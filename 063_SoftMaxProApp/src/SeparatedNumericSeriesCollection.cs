/*
 * Builds bar chart numeric data with one series per plot, labelled by a custom x-axis alias or by
 * the plot's position. The constructor stores the plots and fills the series at once, so the plots
 * must be ready before construction. Shorter traces are padded with empty points up to the longest
 * trace's length. Label edits are saved back into the graph options.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Data.Series;
using SoftMaxPro.ViewController;

namespace SoftMaxProApp
{
    /// <summary>
    ///   Numeric Series Collection of BarGraphSeriesCollection with a separate series for each trace
    /// </summary>
    internal class SeparatedNumericSeriesCollection : NumericSeriesCollection
    {
        private readonly IEnumerable<IGraphPlotVM> mPlots;

        public SeparatedNumericSeriesCollection(IGraphOptions graphOptions,
                                                IEnumerable<IGraphPlotVM> plots) :
            base(graphOptions)
        {
            mPlots = plots;
            SetupNumericCollection();
        }

        /// <summary>
        ///   Fill in series data.
        /// </summary>
        private void SetupNumericCollection()
        {
            // Point count of the longest trace, with null plots counted as 0. DefaultIfEmpty stops
            // Max from throwing when there are no plots, giving 0 instead.
            int maxLength = mPlots.Select(plot => plot != null ? plot.Trace.GetPoints().Count() : 0).DefaultIfEmpty(0).Max();
            int index = 0;
            foreach (IGraphPlotVM plot in mPlots)
            {
                string alias = GraphOptions.GetCustomXAxisLabel(index, GraphOptions.SelectedAxisType.Name);
                // With no alias, the label is the index, so the third plot is labelled "2".
                string label = !string.IsNullOrEmpty(alias) ? alias : index.ToString(CultureInfo.InvariantCulture);
                var series = new BarGraphNumericSeries
                {
                    Label = label
                };
                if (plot != null)
                {
                    foreach (Point point in plot.Trace.GetPoints())
                    {
                        var p = new BarGraphPoint(point, null, plot.Trace.Color,
                            GetErrorValue(plot, point));
                        series.Points.Add(GetNumericDataPoint(p));
                        series.NumericData.Add(p);
                    }

                    // Pads the series to the longest length; for example, a 3-point trace with
                    // maxLength 5 gets 2 empty points.
                    for (int i = series.Points.Count; i < maxLength; i++)
                    {
                        series.Points.Add(GetEmptyNumericDataPoint());
                    }
                }

                // Null plots reach this line with no points at all.
                if (series.Points.Count < 1)     // Add an empty point to anchor Key/Values
                    series.Points.Add(GetEmptyNumericDataPoint());

                AddNumericSeries(series);
                // The index also advances for null plots, so each label stays matched to its
                // plot's position.
                ++index;
            }

            CheckForEmptySeries();
        }
        
        ///<summary>
        ///   Update series label and custom Axis name
        ///</summary>
        public override void UpdateCustomAliasNames(string text, Box box)
        {
            if(box != null && box.Series != null)
            {
                // If the label is not numeric, for example an alias already applied, TryParse
                // leaves val at 0.
                double.TryParse(box.Series.Label, out double val);
                GraphOptions.AddCustomXAxisLabel(val, box.Series.Key, text, GraphOptions.SelectedAxisType.Name);
                box.Series.Label = text;
            }
        }      
    }
  }
