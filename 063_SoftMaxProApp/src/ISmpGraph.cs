using Infragistics.Win.UltraWinChart;
using System;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Events;
using System.Windows.Forms;
using System.Windows;

namespace SoftMaxProApp
{
    /// <summary>
    /// The full contract a graph view meets: rendering, chart events and well-curve plotting.
    /// </summary>
    public interface ISmpGraph : IBaseGraph, IGraphEvents, IWellCurve
    {
        /// <summary>
        /// Toggles whether the highlight range given by the HighlightRange properties is drawn.
        /// </summary>
        bool DisplayHighlightedSection { get; set; }
        /// <summary>
        /// Toggles drawing of the chart border.
        /// </summary>
        bool DisplayGraphBorder { get; set; }
}
    /// <summary>
    /// Filter for plotted points: returns true to keep the point at (x, y). Passed to
    /// INumericSeriesCollectionFactory.Create.
    /// </summary>
    public delegate bool AllowPointDelegate(double x, double y);
    /// <summary>
    /// Plotting and scaling operations for well curves. The HighlightRange bounds are separate
    /// setters, so a caller sets min and max one at a time.
    /// </summary>
    public interface IWellCurve
    {
        /// <summary>
        /// Initialize chart with currently selected wells.
        /// This will run at load.
        /// </summary>
        /// <param name="selectedWells">wells selected by user for highlight</param>
        void InitializeChart(System.Collections.ObjectModel.Collection<GALRARIX.PlateControl.WellControls.ViewModel.WellControlViewModel> selectedWells);

        /// <summary>
        /// Plot Raw or Reduced XY Graph Series for a point collection.
        /// </summary>
        /// <param name="series">SmpXySeries containing graph x/y values</param>
        /// <param name="addedPoints">points that were added from either reduction or curve fit</param>
        /// <param name="traceName">The trace name.</param>
        /// <param name="isTraceVisible">if set to <c>true</c> [is trace visible].</param>
        void PlotSeries(SmpXySeries series, System.Collections.Generic.IEnumerable<Point> addedPoints, string traceName, bool isTraceVisible);

        /// <summary>
        /// Add trace details to the ToolTip
        /// </summary>
        /// <param name="traceVm">TraceVm that has trace data</param>
        void AddTrace(GALRARIX.PlateControl.WellControls.ViewModel.TraceVM traceVm);

        /// <summary>
        /// Show the raw data on the graph
        /// </summary>
        void ShowRawData();

        /// <summary>
        /// Show the reduced data on the graph
        /// </summary>
        void ShowReducedData();

        /// <summary>
        /// Show graph mode options (zoom, pan, trace, peak seek)
        /// </summary>
        /// <param name="handle">Handle of main app window</param>
        /// <returns>true if changes should be ignored; otherwise false</returns>
        bool ShowZoomWellOptionsDialog(IntPtr handle);

        /// <summary>
        /// Get or set the minimum X value to highlight
        /// </summary>
        double HighlightRangeXMin { get; set; }

        /// <summary>
        /// Get or set the minimum Y value to highlight
        /// </summary>
        double HighlightRangeYMin { get; set; }

        /// <summary>
        /// Get or set the maximum X value to highlight
        /// </summary>
        double HighlightRangeXMax { get; set; }

        /// <summary>
        /// Get or set the maximum Y value to highlight
        /// </summary>
        double HighlightRangeYMax { get; set; }

        /// <summary>
        /// Update Y value of a specific point in a series
        /// </summary>
        /// <param name="series">Series to update</param>
        /// <param name="pointIndex">Index of point to update</param>
        /// <param name="updatedPoint">X/Y coordinates of point</param>
        void UpdatePointInSeries(SmpXySeries series, int pointIndex, Point updatedPoint);

        /// <summary>
        /// Gets whether the graph is scaled to data
        /// </summary>
        bool IsScaleToData { get; }

        /// <summary>
        /// Gets whether the graph is zoomed
        /// </summary>
        bool IsGraphZoomed { get; }

        /// <summary>
        /// Scale graph to bounds of data
        /// </summary>
        /// <param name="minYValue">Y min of point values</param>
        /// <param name="maxYValue">Y max of point values</param>
        /// <param name="minXValue">X min of point values</param>
        /// <param name="maxXValue">X max of point values</param>
        void ScaleToData(double minYValue, double maxYValue, double minXValue, double maxXValue);

        /// <summary>
        /// Scale the graph to the limits
        /// </summary>
        /// <param name="minYValue">min y value</param>
        /// <param name="maxYValue">max y value</param>
        void ScaleToLimits(double minYValue, double maxYValue);
    }
}
