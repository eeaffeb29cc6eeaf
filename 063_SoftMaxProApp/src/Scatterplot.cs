/*
 * Draws well traces as a scatter chart and lets the user zoom by dragging a rectangle over the
 * plot area. Mouse down, move and up record the drag in client pixels. A release inside the plot
 * sets a pending-zoom flag and invalidates the chart, and the next fill-scene-graph pass
 * (NotifyGraphFillSceneGraph, then ZoomGraph) turns the rectangle into axis scale and scroll
 * values. That same pass caches the axis pixel bounds that mouse-up and the drawing helpers read,
 * and it adds symbol images, the highlight box and the border to the scene graph. RenderGraph
 * rebuilds all series from the plot view model, while the options dialog, ScaleToData and
 * ScaleToLimits undo any zoom; the fill pass and the dialog's apply step share LockObject.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources.Appearance;
using GALRARIX.PlateControl.WellControls.ViewModel;
using SoftMaxPro.ViewController;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart.Core;
using Infragistics.UltraChart.Core.Layers;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;




namespace SoftMaxProApp
{
    public class ScatterPlot : SmpGraph
    {
        #region Members
        /// <summary>
        /// Set back to true at the start of each ZoomGraph call, and cleared there when the
        /// normalized drag rectangle reaches outside the plot area.
        /// </summary>
        private bool mValid = true;
        /// <summary>
        /// Raised by size changes, Initialize, the options dialog and title changes in RenderGraph;
        /// the next fill pass uses it to recapture origin, limit and window values, then clears it.
        /// </summary>
        private bool mResized;
        /// <summary>
        /// Raised by NotifyGraphScaling; besides the recapture that mResized also triggers, the
        /// next fill pass recomputes tick intervals for scrollable axes, then clears this flag.
        /// </summary>
        private bool mScaling;
        /// <summary>
        /// While true, the next ZoomGraph resets the stored previous scale and scroll to the
        /// unzoomed defaults.
        /// </summary>
        private bool mFirstTime = true;
        /// <summary>
        /// Plot width in pixels from the last fill pass, passed to RenderFitTraces; it stays 500
        /// until a fill pass has run.
        /// </summary>
        private double mXAxisWidth = 500.0;
        /// <summary>
        /// Pixel corners of the plot: mOrigin is (x MapMinimum, y MapMinimum), which is the
        /// bottom-left because pixel y grows downward, and mLimit is the top-right. Only refreshed
        /// when mResized or mScaling is set.
        /// </summary>
        private Point mOrigin;
        private Point mLimit;
        private bool mGraphOpenedForFirstTime = true;
        /// <summary>
        /// Key passed to GetIndexOfBorderBox to find where border and highlight boxes are inserted
        /// into the scene graph.
        /// </summary>
        private string borderPath = "Border.Title.Grid.Chart";
        /// <summary>
        /// Drag corners in client pixels; mEndPoint is clamped to the plot area in ZoomGraph.
        /// </summary>
        private Point mStartPoint;
        private Point mEndPoint;
        private bool mMouseDown;
        /// <summary>
        /// Pending zoom state, written by ZoomGraph or RetrieveLastScaleValues and pushed to the
        /// chart by SetChartAxes.
        /// </summary>
        private double mScaleX;
        private double mScrollX;
        private double mScaleY;
        private double mScrollY;
        /// <summary>
        /// Unzoomed values restored by RetrieveLastScaleValues; here they are only ever set to 1
        /// and 0 by SetScalingToDefaultValues.
        /// </summary>
        private double mPrevScaleX;
        private double mPrevScrollX;
        private double mPrevScaleY;
        private double mPrevScrollY;
        /// <summary>
        /// One-shot request set on a valid mouse-up and consumed by the next ZoomGraph call that
        /// sees the mouse released.
        /// </summary>
        private bool mUpdateChartScale = false;
        private readonly object mLockObject = new object();
        /// <summary>
        /// Axis pixel extents from the last fill pass. For y, MapMinimum is the larger pixel value
        /// (bottom) and MapMaximum the smaller (top), which is why the y checks elsewhere run
        /// reversed.
        /// </summary>
        private double mXAxisMin;
        private double mXAxisMax;
        private double mYAxisMin;
        private double mYAxisMax;

        #endregion

        #region Constructor

        public ScatterPlot()
        {
            InitializeDefaultValues();
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// initialize  default values
        /// </summary>
        private void InitializeDefaultValues()
        {
            // Stays false until RenderGraph finishes; a double click opens the appearance dialog
            // only once this is true.
            IsGraphControl = false;
            mGraphOpenedForFirstTime = true;
            mUpdateChartScale = false;
            DisplayGraphBorder = true;
            AxisAutoScaleCalculator = new DefaultAxisScaleCalculator();
        }
        
        /// <summary>
        /// handler for the graph size changed event
        /// </summary>
        /// <param name="e"></param>
        public override void NotifyGraphSizeChanged(EventArgs e)
        {
            // Makes the next fill pass recapture the plot's pixel corners and window values for
            // the new size.
            mResized = true;
            base.NotifyGraphSizeChanged(e);
        }

        /// <summary>
        /// handler for the graph mouse down event
        /// </summary>
        /// <param name="e"></param>
        public override void NotfyGraphMouseDown(MouseEventArgs e)
        {
            // Only the left button starts a drag; setting end equal to start means an immediate
            // release has zero extent and is ignored.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {                
                mStartPoint = e.Location;
                mEndPoint = mStartPoint;
                mMouseDown = true;
            }
            base.NotfyGraphMouseDown(e);
        }

        /// <summary>
        /// handler for the graph mouse up
        /// </summary>
        /// <param name="e"></param>
        public override void NotifyGraphMouseUp(MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left && mMouseDown)
            {
                mMouseDown = false;
                // A drag counts as a zoom only if it moved more than 4 pixels on both axes; for
                // example, a drag from (100,100) to (103,200) is treated as a click.
                if(Math.Abs(mEndPoint.X - mStartPoint.X) > 4 && Math.Abs(mEndPoint.Y - mStartPoint.Y) > 4)
                {                    
                    // The release point must lie in the plot area, with the same 1-pixel tolerance
                    // on the left and bottom edges that ZoomGraph's clamps use; the y test is
                    // reversed because mYAxisMin is the bottom pixel.
                    if (mXAxisMin - 1 <= mEndPoint.X && mEndPoint.X <= mXAxisMax && mYAxisMin + 1 >= mEndPoint.Y && mEndPoint.Y >= mYAxisMax)
                    {
                        mUpdateChartScale = true;
                        // The zoom itself is computed during the redraw, in ZoomGraph, because it
                        // needs the axis objects that only the fill-scene-graph event supplies.
                        Chart.InvalidateLayers();
                    }
                }
            }
           base.NotifyGraphMouseUp(e);
        }

        /// <summary>
        /// handler for the graph mouse move event
        /// </summary>
        /// <param name="e"></param>
        public override void NotifyGraphMouseMove(MouseEventArgs e)
        {
            if (mMouseDown == true)
            {               
                // Each move during a drag triggers a redraw so that ZoomGraph adds the updated
                // rubber-band box.
                mEndPoint = e.Location;
                Chart.InvalidateLayers();
            }
            base.NotifyGraphMouseMove(e);
        }

        #endregion

        #region Overriding functions for Graph

        /// <summary>
        /// sets the scatter graph's chart
        /// </summary>
        /// <param name="selectedWells"></param>
        public override void InitializeChart(Collection<WellControlViewModel> selectedWells)
        {
            // The chart type and label renderers are set before any series is added.
            SetChartTypeAndAxisLabels();
            for (int index = 0; index < selectedWells.Count; index++)
            {
                // Wells that are not GraphWellVM instances contribute no traces.
                var graphWell = selectedWells[index] as GraphWellVM;
                if (graphWell != null)
                {
                    foreach (var trace in graphWell.Traces)
                    {
                        AddTrace(trace);
                    }
                }
            }

            base.InitializeChart(selectedWells);
        }

        /// <summary>
        /// renders the points to the scatter plot
        /// </summary>
        /// <param name="series"></param>
        /// <param name="addedPoints"></param>
        /// <param name="traceName"></param>
        /// <param name="isTraceVisible"></param>
        public override void PlotSeries(SmpXySeries series, IEnumerable<System.Windows.Point> addedPoints, string traceName, bool isTraceVisible)
        {
            // An empty batch returns at once, and the base class is not notified.
            if (addedPoints.Count() == 0)
                return;
            // When a series receives its first real data (LastPlotDataIndex of -1), its existing
            // points, such as a placeholder from AddDummyPointToEmptySeries, are cleared and
            // DummyPointTrace is reset.
            if(series!=null && series.LastPlotDataIndex ==-1 && addedPoints.Count() > 0)
            {
                series.Points.Clear();
                series.TraceVM.DummyPointTrace = false;
            }
            AddPointsToSeries(series, traceName, addedPoints, isTraceVisible);
            base.PlotSeries(series, addedPoints, traceName, isTraceVisible);
        }

        /// <summary>
        /// updates the point in series
        /// </summary>
        /// <param name="series"></param>
        /// <param name="pointIndex"></param>
        /// <param name="updatedPoint"></param>
        public override void UpdatePointInSeries(SmpXySeries series, Int32 pointIndex, System.Windows.Point updatedPoint)
        {
            // An index past the end of the series is ignored on the chart side, but the base class
            // is still notified.
            if( series!=null && pointIndex < series.Points.Count)
            {
                // Uses the same point label format as AddPointsToSeries: the X value as text in
                // the current culture.
                series.Points[pointIndex] = new XYDataPoint(updatedPoint.X, updatedPoint.Y, updatedPoint.X.ToString(CultureInfo.CurrentCulture), false);
                Chart.InvalidateLayers();
            }
            base.UpdatePointInSeries(series, pointIndex, updatedPoint);
        }

        /// <summary>
        /// Shows the Graph options dialog.
        /// </summary>
        /// <returns></returns>
        public override bool ShowZoomWellOptionsDialog(IntPtr handle)
        {
            // Order matters: first the dialog fields are seeded from the chart, then a snapshot is
            // taken so a cancel can restore it, and only then is the dialog shown on the live
            // options object.
            base.ShowZoomWellOptionsDialog(handle);
            SetInitialValues();
            GraphOptions currentGraphOptions = GetGraphOptionsCopy();
            var zoomWellOptionsDialog = new ZoomWellOptionsDialog(GraphOptions as GraphOptions, handle) { WindowStartupLocation = WindowStartupLocation.CenterScreen };
            // Both autoscale check boxes start from the single IsScaleToData flag; on accept,
            // scale-to-data stays on only if both remain checked.
            GraphOptions.AutoscaleXAxis = IsScaleToData;
            GraphOptions.AutoscaleYAxis = IsScaleToData;

            zoomWellOptionsDialog.ShowDialog();
            zoomWellOptionsDialog.Dispose();

            // A null DialogResult is handled like OK, so closing without an explicit result still
            // applies the changes.
            if (!zoomWellOptionsDialog.DialogResult.HasValue || zoomWellOptionsDialog.DialogResult.Value)
            {
                lock (LockObject)
                {
                    IsScaleToData = GraphOptions.AutoscaleXAxis && GraphOptions.AutoscaleYAxis;
                    // Any zoom and scroll is cleared before the new fixed ranges are applied.
                    ResetZoomingAndScrolling(AxisType.Y, false);
                    ResetZoomingAndScrolling(AxisType.X, false);
                    mResized = true;

                    if (GraphOptions.ShowSymbols != currentGraphOptions.ShowSymbols)
                    {
                        // The data is reset only when the ShowSymbols setting actually changed.
                        Chart.ResetData();
                    }
                    if (GraphOptions.ShowDataCoordinates != currentGraphOptions.ShowDataCoordinates)
                    {
                        Chart.Tooltips.FormatString = GraphOptions.ShowDataCoordinates ? "<DATA_VALUE_X>, <DATA_VALUE:0.##>" : string.Empty;
                    }

                    // The limits are parsed in the current culture, the same culture ToDialogLimit
                    // formats with; text that isn't a number there makes double.Parse throw a
                    // FormatException.
                    Chart.Axis.X.RangeMin = double.Parse(GraphOptions.MinimumXValue, CultureInfo.CurrentCulture);
                    Chart.Axis.Y.RangeMin = double.Parse(GraphOptions.MinimumYValue, CultureInfo.CurrentCulture);
                    Chart.Axis.X.RangeMax = double.Parse(GraphOptions.MaximumXValue, CultureInfo.CurrentCulture);
                    Chart.Axis.Y.RangeMax = double.Parse(GraphOptions.MaximumYValue, CultureInfo.CurrentCulture);

                    Chart.Axis.X.MinorGridLines.Visible = GraphOptions.ShowXAxisMinorGridlines;
                    Chart.Axis.Y.MinorGridLines.Visible = GraphOptions.ShowYAxisMinorGridlines;
                    Chart.Axis.X.MajorGridLines.Visible = GraphOptions.ShowXAxisMajorGridlines;
                    Chart.Axis.Y.MajorGridLines.Visible = GraphOptions.ShowYAxisMajorGridlines;

                    Chart.Refresh();
                    // With autoscale off, the applied X limits are stored as MinimumXValue and
                    // MaximumXValue, which ScaleToLimits later reuses.
                    if (!IsScaleToData)
                    {
                        MinimumXValue = Chart.Axis.X.RangeMin;
                        MaximumXValue = Chart.Axis.X.RangeMax;
                    }

                    return true;
                }
            }        
            
            // Cancel path: the snapshot is copied back into the live options object, undoing edits
            // the dialog made to it.
            currentGraphOptions.CopyTo(GraphOptions as GraphOptions);
            return false;
        }

        /// <summary>
        /// sets the  graph's X and Y Axis to Scale To Data
        /// </summary>
        /// <param name="minYValue"></param>
        /// <param name="maxYValue"></param>
        /// <param name="minXValue"></param>
        /// <param name="maxXValue"></param>
        public override void ScaleToData(double minYValue, double maxYValue, double minXValue, double maxXValue)
        {
            // Any rubber-band zoom is undone first so the new ranges show unscaled.
            SetGraphToOriginalSettings();
            Chart.Axis.X.RangeType = AxisRangeType.Custom;
            Chart.Axis.Y.RangeType = AxisRangeType.Custom;
            IsScaleToData = true;                       
            SetAxisYRange(minYValue, maxYValue);
            // Only the X limits are rounded, to 3 decimals with banker's rounding; for example,
            // 12.34567 becomes 12.346.
            SetAxisXRange(Math.Round(minXValue, 3, MidpointRounding.ToEven), Math.Round(maxXValue, 3, MidpointRounding.ToEven));
            base.ScaleToData(minYValue, maxYValue, minXValue, maxXValue);
        }

        /// <summary>
        /// sets the graph's X and Y Axis to Scale To limits
        /// </summary>
        /// <param name="minYValue"></param>
        /// <param name="maxYValue"></param>
        public override void ScaleToLimits(double minYValue, double maxYValue)
        {
            SetGraphToOriginalSettings();
            Chart.Axis.X.RangeType = AxisRangeType.Custom;
            Chart.Axis.Y.RangeType = AxisRangeType.Custom;
            // X comes from the stored limits (set when the options dialog is applied with
            // autoscale off), while Y comes from the arguments.
            SetAxisXRange(MinimumXValue, MaximumXValue);
            SetAxisYRange(minYValue, maxYValue);
            IsScaleToData = false;
            base.ScaleToLimits(minYValue, maxYValue);
        }

        /// <summary>
        /// set the visibility of the reduced data
        /// </summary>
        public override void ShowRawData()
        {           
            // Hides the indicator and reduced-data series and shows all others.
            SetSeriesVisibility(false);
            base.ShowRawData();
        }
        /// <summary>
        /// show reduced data
        /// </summary>
        public override void ShowReducedData()
        {
            SetSeriesVisibility(true);
            base.ShowReducedData();
        }

        /// <summary>
        /// renders the graph with the specified options
        /// </summary>
        /// <param name="graphOptions"></param>
        public override void RenderGraph(IGraphOptions graphOptions)
        {
            // Nothing is drawn without a plot view model, and IsGraphControl keeps its current
            // value.
            if (GraphPlotControlVm == null) return;
            // Series and custom X label behaviors are cleared so the graph is rebuilt from scratch
            // on every render.
            Chart.Series.Clear();
            Chart.Axis.X.Labels.Layout.BehaviorCollection.Clear();
            SetChartTypeAndAxisLabels();
            SetGraphOptionsForGraphControl(graphOptions);
            SetChartAxisNumericAxisType(graphOptions);
            SetAxisLabels(graphOptions.XAxisLabel, graphOptions.YAxisLabel);
            SetAxisXRange(GraphPlotControlVm.XAxisRangeMin, GraphPlotControlVm.XAxisRangeMax);
            SetAxisYRange(GraphPlotControlVm.YAxisRangeMin, GraphPlotControlVm.YAxisRangeMax);

            GraphPlotControlVm.UpdateGraphOptionsXAndYValues();
            if (Chart.TitleTop.Text != GraphPlotControlVm.GraphTitle)
            {
                mResized = true;
            }
            Chart.TitleTop.Text = GraphPlotControlVm.GraphTitle;
            Chart.TitleTop.HorizontalAlign = StringAlignment.Center;
            Chart.Border.Color = Color.White;

            foreach (var graphPlotVm in GraphPlotControlVm.Plots)
            {
                SmpXySeries series = new SmpXySeries(graphPlotVm.Trace, graphOptions.ConnectPoints);
                // Logarithmic axes cannot show values at or below zero, so such points are dropped
                // from the series before it is added.
                if (Chart.Axis.X.NumericAxisType == NumericAxisType.Logarithmic)
                {
                    RemoveNegativeXPoints(series);
                }
                if (Chart.Axis.Y.NumericAxisType == NumericAxisType.Logarithmic)
                {
                    RemoveNegativeYPoints(series);
                }
                
                Chart.Series.Add(series);
                if (!graphOptions.ConnectPoints)
                {
                    // Adding a dummy nan-point so that the first data point is not missing
                    series.Points.Add(new XYDataPoint(0, double.NaN, string.Empty, false));
                }
                // Each plot's error series is added right after its main series and is not
                // filtered for log axes.
                foreach (var errorTrace in graphPlotVm.ErrorTraces)
                {
                    SmpXySeries errorSeries = new SmpXySeries(errorTrace, graphOptions.ConnectPoints);
                    Chart.Series.Add(errorSeries);
                }
            }
            SetToolTipFormats();
            // Fit curves are sampled using the plot width from the last fill pass, which is 500
            // pixels before the first pass.
            RenderFitTraces(mXAxisWidth);
            // Runs after the fit traces so that empty fit series also get a placeholder point.
            AddDummyPointToEmptySeries();
            ShowModifyLineOnGraph();
            // Marks this instance as a graph control, which allows the appearance dialog to open
            // on a double click.
            IsGraphControl = true;
        }

        /// <summary>
        /// If a series is empty we need to add 1 dummy point. Otherwise we will not see legend
        /// </summary>
        private void AddDummyPointToEmptySeries()
        {
            foreach (SmpXySeries series in Chart.Series)
            {
                if (series.Points.Count == 0)
                {
                    series.Points.Add(new XYDataPoint(0, 0, string.Empty, false));
                }
            }
        }

        /// <summary>
        /// Adds the trace in graph series.
        /// </summary>
        /// <param name="traceVm">The trace vm.</param>
        public override void AddTrace(TraceVM traceVm)
        {
            // Unlike AddSeriesForTrace, this path does not drop points for logarithmic axes.
            SmpXySeries series = new SmpXySeries(traceVm);
            Chart.Series.Add(series);
            base.AddTrace(traceVm);
        }

        /// <summary>
        /// Sets the graph to original settings.
        /// </summary>
        private void SetGraphToOriginalSettings()
        {
            // Restores the stored unzoomed scale and scroll, pushes them to the chart, and makes
            // the next ZoomGraph reset those stored values to their defaults.
            RetrieveLastScaleValues();
            SetChartAxes();
            mFirstTime = true;
            IsGraphZoomed = false;
        }

        private void SetInitialValues()
        {
            if (mGraphOpenedForFirstTime)
            {
                // The first time, the X limits are seeded from the chart and, unless in exponent
                // form, cut to 10 characters to fit the dialog field. Later openings keep whatever
                // the user typed.
                GraphOptions.MinimumXValue = ToDialogLimit(Chart.Axis.X.RangeMin);
                GraphOptions.MaximumXValue = ToDialogLimit(Chart.Axis.X.RangeMax);
                mGraphOpenedForFirstTime = false;
            }
            // Unlike the X limits, the gridline check boxes are re-read from the chart on every
            // opening.
            GraphOptions.ShowXAxisMajorGridlines = Chart.Axis.X.MajorGridLines.Visible;
            GraphOptions.ShowYAxisMajorGridlines = Chart.Axis.Y.MajorGridLines.Visible;
            GraphOptions.ShowXAxisMinorGridlines = Chart.Axis.X.MinorGridLines.Visible;
            GraphOptions.ShowYAxisMinorGridlines = Chart.Axis.Y.MinorGridLines.Visible;
        }

        /// <summary>
        /// Formats an axis limit for the graph options dialog, cut to 10 characters unless in exponent form.
        /// </summary>
        /// <param name="value">The axis limit.</param>
        private static string ToDialogLimit(double value)
        {
            var text = value.ToString(CultureInfo.CurrentCulture);
            // For example, 0.333333333333 becomes "0.33333333", while "1.23456789E-05" is kept
            // whole so its exponent is not cut off.
            return text.Length > 10 && !text.Contains("E") ? text.Substring(0, 10) : text;
        }

        private void SetSeriesVisibility(bool isVisible)
        {
            // Iterates over an array copy of the series. A series whose label equals the indicator
            // name or contains the reduced-data name gets isVisible, and every other series gets
            // the opposite, so the two groups always swap.
            foreach (SmpXySeries series in Chart.Series.ToArray())
            {
                if (series.Label.Equals(SoftMaxPro.ViewController.Properties.Resources.IndicatorTraceName) || series.Label.Contains(SoftMaxPro.ViewController.Properties.Resources.ReducedDataTraceName))
                    series.Visible = isVisible;
                else
                    series.Visible = !isVisible;
            }
            Chart.InvalidateLayers(); 
        }

        /// <summary>
        /// Adds the series for the trace to the chart.
        /// </summary>
        /// <param name="trace">The trace.</param>
        private void AddSeriesForTrace(TraceVM trace)
        {
            SmpXySeries series = new SmpXySeries(trace);
            // As in RenderGraph, points at or below zero are dropped on a logarithmic axis.
            if (Chart.Axis.X.NumericAxisType == NumericAxisType.Logarithmic)
            {
                RemoveNegativeXPoints(series);
            }
            if (Chart.Axis.Y.NumericAxisType == NumericAxisType.Logarithmic)
            {
                RemoveNegativeYPoints(series);
            }
            
            Chart.Series.Add(series);
        }

        private void AddSeriesForTrace(TraceVM trace, bool showSymbols, System.Windows.Media.Color color)
        {
            // Symbols and color are set on the trace before the series is built from it.
            trace.ShowSymbols = showSymbols;
            trace.Color = color;
            AddSeriesForTrace(trace);
        }

        /// <summary>
        /// Fills in fit line data and adds fit line series to chart.
        /// </summary>
        private void RenderFitTraces(double xAxisWidth)
        {
            // For each plot with a fit, the function curve is filled and added. Confidence and
            // prediction bands are then filled only if requested, and each band edge that exists
            // is drawn without symbols in the fit's color.
            if (GraphPlotControlVm == null) return;
            foreach (var plot in GraphPlotControlVm.Plots)
            {
                if (plot.FitTrace != null)
                {
                    plot.FillInFitTrace(xAxisWidth, GraphPlotControlVm as GraphPlotControlVM, FitTraceKind.FunctionValue);
                    AddSeriesForTrace(plot.FitTrace);
                    if (plot.CalculateConfidenceBand)
                    {
                        plot.FillInFitTrace(xAxisWidth, GraphPlotControlVm as GraphPlotControlVM, FitTraceKind.FunctionCI);
                        if (plot.FitCILowerTrace != null)
                        {
                            AddSeriesForTrace(plot.FitCILowerTrace, false, plot.FitTrace.Color);
                        }
                        if (plot.FitCIUpperTrace != null)
                        {
                            AddSeriesForTrace(plot.FitCIUpperTrace, false, plot.FitTrace.Color);
                        }
                    }
                    if (plot.CalculatePredictionBand)
                    {
                        plot.FillInFitTrace(xAxisWidth, GraphPlotControlVm as GraphPlotControlVM, FitTraceKind.FunctionPI);
                        if (plot.FitPILowerTrace != null)
                        {
                            AddSeriesForTrace(plot.FitPILowerTrace, false, plot.FitTrace.Color);
                        }
                        if (plot.FitPIUpperTrace != null)
                        {
                            AddSeriesForTrace(plot.FitPIUpperTrace, false, plot.FitTrace.Color);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the negative x points.
        /// </summary>
        /// <param name="smpXySeries">The SMP xy series.</param>
        private static void RemoveNegativeXPoints(SmpXySeries smpXySeries)
        {
            // Points with x at or below zero (for example, x = 0 or x = -1) are collected first
            // and removed afterwards, so the collection is not changed while it is being
            // enumerated.
            var dataPointCollection = new XYDataPointCollection();
            foreach (XYDataPoint xyDataPoint in smpXySeries.Points)
            {
                if (xyDataPoint.ValueX <= 0)
                {
                    dataPointCollection.Add(xyDataPoint);
                }
            }

            foreach (XYDataPoint xyDataPoint in dataPointCollection)
            {
                smpXySeries.Points.Remove(xyDataPoint);
            }
        }

        /// <summary>
        /// Removes the negative y points.
        /// </summary>
        /// <param name="smpXySeries">The SMP xy series.</param>
        private static void RemoveNegativeYPoints(SmpXySeries smpXySeries)
        {
            // Same two-pass removal as RemoveNegativeXPoints, applied to y values at or below
            // zero.
            XYDataPointCollection dataPointCollection = new XYDataPointCollection();

            foreach (XYDataPoint xyDataPoint in smpXySeries.Points)
            {
                if (xyDataPoint.ValueY <= 0)
                {
                    dataPointCollection.Add(xyDataPoint);
                }
            }

            foreach (XYDataPoint xyDataPoint in dataPointCollection)
            {
                smpXySeries.Points.Remove(xyDataPoint);
            }
        }

        /// <summary>
        /// Adds the points to series.
        /// </summary>
        /// <param name="xySeries">The xy series.</param>
        /// <param name="traceName">Name of the trace.</param>
        /// <param name="addedPoints">The added points.</param>
        /// <param name="isTraceVisible">if set to <c>true</c> [is trace visible].</param>
        private void AddPointsToSeries(XYSeries xySeries, string traceName, IEnumerable<System.Windows.Point> addedPoints, bool isTraceVisible)
        {
            // A null series is skipped silently; otherwise the label and visibility are set even
            // when no points are added.
            if (xySeries != null)
            {
                xySeries.Label = traceName;
                xySeries.Visible = isTraceVisible;
                if (Chart != null && addedPoints != null)
                {
                    foreach (var addPoint in addedPoints)
                    {
                        // Each point is labeled with its X value, formatted in the current
                        // culture.
                        var lineDataPoint = new XYDataPoint(addPoint.X, addPoint.Y, addPoint.X.ToString(CultureInfo.CurrentCulture), false);
                        xySeries.Points.Add(lineDataPoint);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the type of the chart and axis labels.
        /// </summary>
        private void SetChartTypeAndAxisLabels()
        {
            Chart.ChartType = ChartType.ScatterChart;
            Chart.ScatterChart.ConnectWithLines = true;
            Chart.ScatterChart.LineAppearance.Thickness = 1;
            Chart.ScatterChart.Icon = SymbolIcon.Circle;
            Chart.ScatterChart.LineAppearance.SplineTension = .000001f;
            Chart.Axis.X.Labels.Orientation = TextOrientation.Horizontal;
            // LabelHash maps the tokens used in the axis ItemFormatString values below to custom
            // renderers: "<YDATA_VALUE>" goes to YAxisLabelRenderer and "<XDATA_VALUE>" to
            // XAxisLabelRenderer.
            Hashtable table = new Hashtable();
            table.Add("YDATA_VALUE", new YAxisLabelRenderer());
            table.Add("XDATA_VALUE", new XAxisLabelRenderer());
            Chart.LabelHash = table;
            Chart.Axis.X.Labels.Visible = true;
            Chart.Axis.Y.Labels.ItemFormatString = "<YDATA_VALUE>";
            Chart.Axis.X.Labels.ItemFormatString = "<XDATA_VALUE>";
            Chart.Axis.X.RangeType = AxisRangeType.Custom;
            Chart.Axis.Y.RangeType = AxisRangeType.Custom;
            Chart.Legend.Visible = false;
        }

        /// <summary>
        /// Gets the graph options copy.
        /// </summary>
        /// <returns> Original Graph Options</returns>
        private GraphOptions GetGraphOptionsCopy()
        {
            // A separate copy, so that edits made through the dialog do not change the snapshot.
            return new GraphOptions(GraphOptions as GraphOptions);
        }

        /// <summary>
        /// Sets the chart axes.
        /// </summary>
        private void SetChartAxes()
        {
            // Scale is applied as stored, but scroll is turned into its magnitude and capped at 1;
            // for example, -0.3 becomes 0.3 and 1.7 becomes 1.
            Chart.Axis.X.ScrollScale.Scale = mScaleX;
            Chart.Axis.Y.ScrollScale.Scale = mScaleY;
            Chart.Axis.X.ScrollScale.Scroll = Math.Abs(mScrollX) >= 1 ? 1 : Math.Abs(mScrollX);
            Chart.Axis.Y.ScrollScale.Scroll = Math.Abs(mScrollY) >= 1 ? 1 : Math.Abs(mScrollY);
        }

        /// <summary>
        /// Shared by the fill pass and the options dialog's apply step, so axis ranges and zoom
        /// state are not changed while the scene graph is being built.
        /// </summary>
        public object LockObject
        {            
            get { return mLockObject; }
        }

        /// <summary>
        /// handler for the fill scene graph event: Initializes the persistent scene graph and does the zooming of the scatter plot
        /// </summary>
        /// <param name="e"></param>
        public override void NotifyGraphFillSceneGraph(FillSceneGraphEventArgs e)
        {
            lock (LockObject)
            {
                // Stored for ShowModifyLineOnGraph and the drawing helpers. With an empty grid the
                // method returns here, keeping the axis bounds cached by the previous pass.
                SceneGraph = e.SceneGraph;
                if (e.Grid.Count == 0)
                    return;
                XAxis = e.Grid["X"] as IAdvanceAxis;
                YAxis = e.Grid["Y"] as IAdvanceAxis;

                if (XAxis != null && YAxis != null)
                {
                    // Pixel extents are cached on every pass; mouse-up, the highlight clamps and
                    // fit sampling read them.
                    mXAxisWidth = XAxis.MapMaximum - XAxis.MapMinimum;
                    mXAxisMin = XAxis.MapMinimum;
                    mXAxisMax = XAxis.MapMaximum;
                    mYAxisMin = YAxis.MapMinimum;
                    mYAxisMax = YAxis.MapMaximum;
                }

                if (GraphOptions != null)
                {
                    // Origin, limit and the window details are refreshed only after a resize or a
                    // scale change.
                    if (mResized || mScaling)
                    {
                        if (XAxis != null && YAxis != null)
                        {
                            mOrigin.X = (int)XAxis.MapMinimum;
                            mOrigin.Y = (int)YAxis.MapMinimum;
                            mLimit.X = (int)XAxis.MapMaximum;
                            mLimit.Y = (int)YAxis.MapMaximum;
                            XAxisDetails.WindowMin = (double)XAxis.WindowMinimum;
                            XAxisDetails.WindowMax = (double)XAxis.WindowMaximum;
                            YAxisDetails.WindowMin = (double)YAxis.WindowMinimum;
                            YAxisDetails.WindowMax = (double)YAxis.WindowMaximum;

                            if (mScaling)
                            {
                                if (Chart.Axis.Y.ScrollScale.Visible)
                                {
                                    // Keeps ten tick intervals across the visible window; for
                                    // example, a window from 0 to 50 gives an interval of 5.
                                    Chart.Axis.Y.TickmarkInterval = ((double)YAxis.WindowMaximum - (double)YAxis.WindowMinimum) / 10.0;
                                }
                                if (Chart.Axis.X.ScrollScale.Visible)
                                {
                                    Chart.Axis.X.TickmarkInterval = ((double)XAxis.WindowMaximum - (double)XAxis.WindowMinimum) / 10.0;
                                }
                            }
                        }
                        mResized = false;
                        mScaling = false;
                    }
                }

                // Order of drawing: symbols go onto the current primitives, then the zoom box or
                // the zoom is applied, then the highlight and border boxes are inserted, and
                // finally line styling runs over the whole scene graph.
                Dictionary<ISeries, List<DataPoint>> ultraChartTraceCollection = GetUltraChartTraceCollection();

                ShowSymbolsOnGraph(ultraChartTraceCollection);
                ZoomGraph(e, XAxis, YAxis);
                if (DisplayHighlightedSection)
                {
                    DrawHighlightedSection(XAxis, YAxis);
                }
                if (DisplayGraphBorder)
                {
                    DrawBorder(XAxis, YAxis);
                }
                ShowModifyLineOnGraph();
            }         
        }

        private void ShowSymbolsOnGraph(Dictionary<ISeries, List<DataPoint>> ultraChartTraceCollection)
        {
            // Each symbol is centered on its point using integer halves; for example, an 8x8 image
            // at (100,50) is placed at (96,46) with size 8x8. Points outside mOrigin and mLimit
            // get no symbol.
            if (GraphOptions.ShowSymbols)
            {
                foreach (var item in ultraChartTraceCollection)
                {                    
                    var series = item.Key as SmpXySeries;                    
                    if (series.ShowSymbols)
                    {
                        var dataPoints = item.Value;
                        Image image = series.GetSymbolImage();
                        foreach (DataPoint dataPoint in dataPoints)
                        {
                            if (IsDataPointInChart(dataPoint))
                            {
                                var symbolImage = new ChartImage(image,
                                                                 new Rectangle(
                                                                     dataPoint.point.X - (image.Width/2),
                                                                     dataPoint.point.Y - (image.Height/2),
                                                                     image.Width, image.Height));
                                symbolImage.FitStyle = ImageFitStyle.ScaleToFit;
                                SceneGraph.Add(symbolImage);
                            }
                        }
                    }
                }              
            }         
        }
         
        private void ShowModifyLineOnGraph()
        {
            // If no fill pass has stored a scene graph yet, a refresh is requested, and the
            // styling below runs only if SceneGraph is set by then.
            if (SceneGraph == null)
                Chart.Refresh();

            SmpXySeries currentSeries = null;
            if (SceneGraph != null)
            {
                // A PointSet sets the current series, and the next Polyline takes that series'
                // style; the current series is then cleared, so only the first polyline after each
                // PointSet is styled. The width is 2 when LineSize is 2 and 3 otherwise (for
                // example, 1 gives 3).
                foreach (Primitive primitive in SceneGraph)
                {
                    if (primitive is PointSet)
                    {
                        currentSeries = (primitive as PointSet).Series as SmpXySeries;
                    }
                    else if (primitive is Polyline)
                    {
                        Polyline line = primitive as Polyline;
                        if (currentSeries != null)
                        {
                            if (currentSeries.TraceVM.LineStyleAndSize.LineSize == 2f)
                                line.PE.StrokeWidth = 2;
                            else    
                                line.PE.StrokeWidth = 3;
                            // The trace's line style is converted to a LineDrawStyle by name; a
                            // name with no matching member makes Enum.Parse throw.
                            object currentStyle = Enum.Parse(typeof(LineDrawStyle), Convert.ToString(currentSeries.TraceVM.LineStyleAndSize.LineStyle, CultureInfo.InvariantCulture));
                            line.lineStyle.DrawStyle = (LineDrawStyle)currentStyle;
                        }
                        currentSeries = null;
                    }
                }
            }
        }

        private void ZoomGraph(FillSceneGraphEventArgs e, IAdvanceAxis xAxis, IAdvanceAxis YAxis)
        {
            mValid = true;
            if (mFirstTime)
            {
                SetScalingToDefaultValues();
                mFirstTime = false;
            }

            // The default is a zero-size box at the start point, which is kept when the end point
            // equals the start point because none of the four cases below matches.
            var boundingRect = new Box(mStartPoint, 0, 0);
            // The end point is clamped to the plot area, with 1 pixel of slack on the left and
            // bottom, so a drag past the edge stops at the edge.
            mEndPoint.X = (int)Math.Min(mEndPoint.X, xAxis.MapMaximum);
            mEndPoint.X = (int)Math.Max(mEndPoint.X, xAxis.MapMinimum - 1);
            mEndPoint.Y = (int)Math.Min(mEndPoint.Y, YAxis.MapMinimum + 1);
            mEndPoint.Y = (int)Math.Max(mEndPoint.Y, YAxis.MapMaximum);
            // The four cases normalize the drag direction into a rectangle with a top-left origin
            // and positive size. For example, start (200,150) and end (120,80) match the second
            // case, giving a rectangle at (120,80) of size 80x70.
            if (mEndPoint.X > mStartPoint.X && mEndPoint.Y <= mStartPoint.Y)
            {
                boundingRect = new Box(new Rectangle(new Point(mStartPoint.X, mEndPoint.Y), new Size(mEndPoint.X - mStartPoint.X, mStartPoint.Y - mEndPoint.Y)));
            }
            else if (mEndPoint.X <= mStartPoint.X && mEndPoint.Y < mStartPoint.Y)
            {
                boundingRect = new Box(new Rectangle(mEndPoint, new Size(mStartPoint.X - mEndPoint.X, mStartPoint.Y - mEndPoint.Y)));
            }
            else if (mEndPoint.X < mStartPoint.X && mEndPoint.Y >= mStartPoint.Y)
            {
                boundingRect = new Box(new Rectangle(new Point(mEndPoint.X, mStartPoint.Y), new Size(mStartPoint.X - mEndPoint.X, mEndPoint.Y - mStartPoint.Y)));
            }
            else if (mEndPoint.X >= mStartPoint.X && mEndPoint.Y > mStartPoint.Y)
            {
                boundingRect = new Box(new Rectangle(mStartPoint, new Size(mEndPoint.X - mStartPoint.X, mEndPoint.Y - mStartPoint.Y)));
            }
            // A rectangle reaching outside the plot area disables both the rubber-band drawing and
            // the zoom for this pass.
            if (boundingRect.rect.Left < xAxis.MapMinimum - 1 ||
                boundingRect.rect.Top < YAxis.MapMaximum ||
                boundingRect.rect.Right > xAxis.MapMaximum ||
                boundingRect.rect.Bottom > YAxis.MapMinimum + 1)
            {
                mValid = false;
            }
            if (mValid)
            {
                // While the button is held, the rectangle is only drawn; the zoom is applied on
                // the first pass after release that finds the pending-zoom flag set.
                if (mMouseDown)
                {
                    e.SceneGraph.Add(boundingRect);
                }
                else
                {
                    if (mUpdateChartScale)
                    {
                        mUpdateChartScale = false;
                        // Pixels already scrolled past: the zoomed virtual width W/scale minus W,
                        // times scroll. For example, W=400 at scale 0.5 gives 800-400=400 hidden
                        // pixels, and scroll 0.25 gives an offset of 100.
                        double scrollDeltaX = (e.ChartCore.GridLayerBounds.Width / xAxis.Scale - e.ChartCore.GridLayerBounds.Width) * xAxis.Scroll;
                        double scrollDeltaY = (e.ChartCore.GridLayerBounds.Height / YAxis.Scale - e.ChartCore.GridLayerBounds.Height) * YAxis.Scroll;
                        int XWidth = Math.Min(boundingRect.rect.Width, e.ChartCore.GridLayerBounds.Width);
                        int YHeight = Math.Min(boundingRect.rect.Height, e.ChartCore.GridLayerBounds.Height);
                        // The new scale is the old scale times the fraction of the plot the box
                        // covers; for example, a 100-pixel box in a 400-pixel plot at scale 1
                        // gives 0.25.
                        mScaleX = xAxis.Scale * XWidth / e.ChartCore.GridLayerBounds.Width;
                        mScaleY = YAxis.Scale * YHeight / e.ChartCore.GridLayerBounds.Height;
                        // The new scroll is the box offset from the axis start, plus the existing
                        // offset, divided by the hidden range left after zooming. For example,
                        // with W=400, scale 1 and a box 50 pixels from the left and 100 wide, the
                        // result is 50/300 ≈ 0.167. Y is measured up from the bottom edge.
                        mScrollX = (boundingRect.rect.X - xAxis.MapMinimum + scrollDeltaX) / (e.ChartCore.GridLayerBounds.Width / xAxis.Scale - XWidth);
                        mScrollY = (YAxis.MapMinimum - boundingRect.rect.Bottom + scrollDeltaY) / (e.ChartCore.GridLayerBounds.Height / YAxis.Scale - YHeight);
                        SetChartAxes();
                        IsGraphZoomed = true;
                    }
                }
            }
        }

        private void SetScalingToDefaultValues()
        {
            // Scale 1 and scroll 0 mean the full, unzoomed range.
            mPrevScaleX = 1;
            mPrevScaleY = 1;
            mPrevScrollX = 0;
            mPrevScrollY = 0;
        }

        private Dictionary<ISeries, List<DataPoint>> GetUltraChartTraceCollection()
        {
            Dictionary<ISeries, List<DataPoint>> ultraChartTraceCollection = new Dictionary<ISeries, List<DataPoint>>();
            foreach (Primitive smpPrimitive in SceneGraph)
            {
                PointSet pointSet = smpPrimitive as PointSet;

                if (pointSet != null)
                {
                    List<DataPoint> datapoints = new List<DataPoint>();
                    foreach (DataPoint datapoint in pointSet.points)
                    {
                        datapoints.Add(datapoint);
                    }
                    // Each series is expected to appear in only one PointSet; Dictionary.Add
                    // throws if the same series key repeats.
                    ultraChartTraceCollection.Add(smpPrimitive.Series, datapoints);
                }
            }
            return ultraChartTraceCollection;
        }

        private void DrawHighlightedSection(IAdvanceAxis XAxis, IAdvanceAxis YAxis)
        {
            // The highlight is drawn only when the highlight range is narrower than the axis range
            // on at least one side.
            if (HighlightRangeXMin > Chart.Axis.X.RangeMin || HighlightRangeXMax < Chart.Axis.X.RangeMax || HighlightRangeYMin > Chart.Axis.Y.RangeMin || HighlightRangeYMax < Chart.Axis.Y.RangeMax)
            {
                int index = GetIndexOfBorderBox(borderPath);                
                // The odd variable names are kept as they stand: heightCenter holds the top pixel
                // (clamped to the plot top) and widthCenter the bottom pixel (clamped to the plot
                // bottom); the x pair is clamped the same way. For example, x pixels 120..300 and
                // y pixels 60..200 give the rectangle (120,60) of size 180x140.
                double heightCenter = YAxis.Map(HighlightRangeYMax);
                if(heightCenter < mYAxisMax)
                {
                    heightCenter = mYAxisMax;
                }                
                double widthCenter = YAxis.Map(HighlightRangeYMin);
                if(widthCenter > mYAxisMin)
                {
                    widthCenter = mYAxisMin;
                }                
                double heightDiff = Math.Abs(widthCenter - heightCenter);
                int height = (int)heightCenter;
                int width = (int)heightDiff;
                double heightCenter1 = XAxis.Map(HighlightRangeXMax);
                if(heightCenter1 > mXAxisMax)
                {
                    heightCenter1 = mXAxisMax;
                }
                double widthCenter1 = XAxis.Map(HighlightRangeXMin);
                if(widthCenter1 < mXAxisMin)
                {
                    widthCenter1 = mXAxisMin;
                }
                double heightDiff1 = Math.Abs(heightCenter1 - widthCenter1);
                int height1 = (int)widthCenter1;
                int width1 = (int)heightDiff1;
                Rectangle rect = new Rectangle();
                rect.X = height1;
                rect.Y = height;
                rect.Width = width1;
                rect.Height = width;
                // Primitives earlier in the scene graph list are drawn first, so the result,
                // bottom to top, is the 60%-opacity gray box, then the white orange-edged
                // highlight box, then the border box.
                if (index != -1)
                {
                    Box box = GetBorderBox(XAxis, YAxis);
                    SceneGraph.Insert(index, box);
                    Box insideBox = new Box(rect);
                    insideBox.PE.Stroke = Color.FromArgb(255, 255, 99, 0);
                    insideBox.PE.Fill = Color.White;
                    insideBox.PE.FillOpacity = 100;
                    SceneGraph.InsertBefore(insideBox, box);

                    Box grayBackColorBox = GetGrayBackColorBox(XAxis, YAxis);
                    SceneGraph.InsertBefore(grayBackColorBox, insideBox);
                }
            }
        }
        private void DrawBorder(IAdvanceAxis XAxis, IAdvanceAxis YAxis)
        {
            int indexOfBorder = GetIndexOfBorderBox(borderPath);            
            if (indexOfBorder != -1)
            {
                Box outerBox = GetBorderBox(XAxis, YAxis);
                SceneGraph.Insert(indexOfBorder, outerBox);                
            }
        }

        private Box GetGrayBackColorBox(IAdvanceAxis XAxis, IAdvanceAxis YAxis)
        {
            // The same box as the border, with its fill made partly transparent (FillOpacity 60).
            Box grayBox = GetBorderBox(XAxis, YAxis);
            grayBox.PE.FillOpacity = 60;
            return grayBox;
        }

        private void RetrieveLastScaleValues()
        {
            mScaleX = mPrevScaleX;
            mScaleY = mPrevScaleY;
            mScrollX = mPrevScrollX;
            mScrollY = mPrevScrollY;
        }

        private bool IsDataPointInChart(DataPoint datapoint)
        {
            // The y test is reversed because mLimit.Y is the top pixel and mOrigin.Y the bottom.
            if (datapoint.point.X < mOrigin.X || datapoint.point.X > mLimit.X || datapoint.point.Y < mLimit.Y || datapoint.point.Y > mOrigin.Y)
            {
                return false;
            }
            return true;
        }

        public override void NotifyGraphScaling(ChartScrollScaleEventArgs e)
        {
            // Makes the next fill pass recapture window values and recompute tick intervals for
            // scrollable axes.
            mScaling = true;
            if (Chart.Axis.X.TickmarkStyle == AxisTickStyle.Custom)
            {
                InitializeAxisTickMarks(AxisType.X);
            }
            if (Chart.Axis.Y.TickmarkStyle == AxisTickStyle.Custom)
            {
                InitializeAxisTickMarks(AxisType.Y);
            }
            base.NotifyGraphScaling(e);
        }

        /// <summary>
        /// handler for the graph mouse double click event
        /// </summary>
        /// <param name="e"></param>
        public override void NotifyGraphMouseDoubleClick(MouseEventArgs e)
        {
            // A double click cancels any drag in progress. A zoomed graph is reset to full range;
            // an unzoomed graph that RenderGraph has set up opens the appearance dialog instead.
            mMouseDown = false;
            if (IsGraphControl == true && IsGraphZoomed == false)
            {
                ShowGraphAppearanceDialog();
            }
            if(IsGraphZoomed == true)
            {
                SetGraphToOriginalSettings();
            }
        }

        public override void Initialize(Infragistics.Win.UltraWinChart.UltraChart chart)
        {
            // Makes the first fill pass after attaching to a chart capture the plot's pixel
            // bounds.
            mResized = true;
            base.Initialize(chart);
        }
        #endregion
    }
}
