/*
 * Builds one chart series per distinct X value across all plots, so bars that share an X sit side
 * by side in one group. Points from every plot's trace are flattened with their trace color and
 * matching error value, then sorted and grouped by X. Each group is labelled with a custom axis
 * label if one exists, otherwise with the X value, and is padded with empty points to the size of
 * the largest group. Groups with no accepted point are dropped, and the base class adds a
 * placeholder if nothing remains.
 */
using SoftMaxPro.ViewController;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SoftMaxProApp
{
    public class EvenlySpacedNumericSeriesCollection : NumericSeriesCollection
    {
        #region Fields

        private readonly IEnumerable<IGraphPlotVM> mPlots;

        #endregion Fields


        #region Constructors

        public EvenlySpacedNumericSeriesCollection(IGraphOptions graphOptions, IEnumerable<IGraphPlotVM> plots, AllowPointDelegate allowPointDelegate)
            : base(graphOptions)
        {
            mPlots = plots;

            SetupNumericCollection(allowPointDelegate);
        }

        #endregion // Constructors


        #region Setup Methods

        private void SetupNumericCollection(AllowPointDelegate allowPointDelegate)
        {
            var groupedPoints = mPlots.SelectMany(plot => plot.Trace.GetPoints(), (plot, point) => new BarGraphPoint(point, plot.Trace.Color, GetErrorValue(plot, point))).OrderBy(x => x.DataValue.X).GroupBy(x => x.DataValue.X).ToList();

            if (groupedPoints.Any())
            {
                // Number of slots each series must fill; for example, groups of 3, 2 and 3 points
                // give 3.
                int longestSeries = groupedPoints.Select(points => points.Count()).Max();

                foreach (IGrouping<double, BarGraphPoint> pointSet in groupedPoints)
                {
                    double xValue = pointSet.First().DataValue.X;
                    string xAxisCustomLabel = GraphOptions.GetCustomXAxisLabel(xValue, GraphOptions.SelectedAxisType.Name);
                    string secondaryLabel = !string.IsNullOrEmpty(xAxisCustomLabel) ? xAxisCustomLabel : xValue.ToString("R");

                    BarGraphNumericSeries numericSeries = new BarGraphNumericSeries { Label = secondaryLabel };

                    int numberOfPointsInPlot = 0;
                    foreach (BarGraphPoint series in pointSet)
                    {
                        // A null delegate accepts every point; a rejected point still takes an
                        // empty slot, so positions stay aligned across groups.
                        if (allowPointDelegate == null || allowPointDelegate(series.DataValue.X, series.DataValue.Y))
                        {
                            numericSeries.Points.Add(GetNumericDataPoint(series));
                            numericSeries.NumericData.Add(series);
                            numberOfPointsInPlot++;
                        }
                        else
                        {
                            numericSeries.Points.Add(GetEmptyNumericDataPoint());
                        }
                    }

                    for (int i = pointSet.Count(); i < longestSeries; i++)
                    {
                        numericSeries.Points.Add(GetEmptyNumericDataPoint());
                    }

                    if (numberOfPointsInPlot > 0)
                    {
                        AddNumericSeries(numericSeries);
                    }
                }
            }

            // Guarantees the chart gets at least one series.
            CheckForEmptySeries();
        }

        #endregion // Setup Methods
    }
}
