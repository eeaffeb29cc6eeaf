/*
 * Provides the shared base for graphs drawn on an Infragistics UltraChart: subclasses supply
 * rendering and event handling, while this class sets up axes, tick intervals, label and tooltip
 * formats and title truncation. Initialize must run first, because it stores the chart that nearly
 * every other member reads and creates the X and Y AxisDetails. SetAxisXRange and SetAxisYRange
 * rebuild an AxisDetails and then apply linear or logarithmic settings based on the chart's
 * current NumericAxisType, so SetChartAxisNumericAxisType should run before them whenever the
 * scale changes. Tick intervals come from an injected IAxisScaleCalculator when autoscaling is on,
 * otherwise from the plot view model's rounding or a plain tenth of the span. Label and tooltip
 * precision comes from the decimal scale of the values involved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Infragistics.UltraChart.Core;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.Win.UltraWinChart;
using GALRARIX.PlateControl.WellControls.ViewModel;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using ViewControllerAxisType = SoftMaxPro.ViewController.AxisType;
using ChartAxisLayer = Infragistics.UltraChart.Core.Layers.Axis;

namespace SoftMaxProApp
{
    public abstract class SmpGraph : ISmpGraph, IBaseGraph, IBaseAxis, IGraphEvents, IWellCurve
    {
        /// <summary>
        /// Format templates for tooltips and labels. GetPrecisionAxisFormatString splits them at
        /// the '.', so a template passed to it must contain exactly one dot, or it returns an empty
        /// string.
        /// </summary>
        private const string NumericXDataValueFormat = "<DATA_VALUE_X:0.##>";
        private const string NumericDataValueFormat = "<DATA_VALUE:0.##>";
        private const string ScientificDataValueFormat = "<DATA_VALUE:0.0e-0>";

        private const int Minimumnumberofaxislabels = 3;
        private const double YAxisMinimumIncrement = 40;
        private const double XAxisMinimumTickIncrement = 50;
        protected const int Numberofaxislabels = 10;
        /// <summary>
        /// Pixel margins subtracted from the chart size to estimate the plot area: the vertical
        /// margin twice for height and the horizontal margin once for width.
        /// </summary>
        protected const int Verticalmargin = 85;
        protected const int Horizontalmargin = 90;

        /// <summary>
        /// Axis layers; when set, title truncation measures against their pixel length (MapRange)
        /// instead of the fixed margins, and GetTitle needs XAxis to be non-null.
        /// </summary>
        protected IAdvanceAxis XAxis;
        protected IAdvanceAxis YAxis;
        /// <summary>
        /// Each holds an axis's full range (RangeMin/RangeMax) and its current zoom window
        /// (WindowMin/WindowMax). Initialize and the range setters replace them with new instances
        /// rather than updating them.
        /// </summary>
        protected AxisDetails XAxisDetails;
        protected AxisDetails YAxisDetails;
        /// <summary>
        /// Last X range passed to SetAxisXRange while IsScaleToData was false; a call made while
        /// scaling to data leaves these unchanged.
        /// </summary>
        protected double MinimumXValue;
        protected double MaximumXValue;

        protected UltraChart Chart;
        protected IGraphPlotControlVM GraphPlotControlVm;
        protected IGraphOptions GraphOptions;
        protected bool IsGraphControl;

        /// <summary>
        /// Must be assigned before an axis range is set while AutoscaleXAxis or AutoscaleYAxis is
        /// on, since SetXAxisType and SetYAxisType call it directly.
        /// </summary>
        internal IAxisScaleCalculator AxisAutoScaleCalculator { get; set; }

        public double HighlightRangeXMin { get; set; }
        public double HighlightRangeYMin { get; set; }
        public double HighlightRangeXMax { get; set; }
        public double HighlightRangeYMax { get; set; }
        public bool IsScaleToData { get; protected set; }
        public bool IsGraphZoomed { get; protected set; }
        public bool DisplayHighlightedSection { get; set; }
        public bool DisplayGraphBorder { get; set; }
        public SceneGraph SceneGraph { get; set; }

        public abstract void NotifyGraphFillSceneGraph(FillSceneGraphEventArgs e);
        public abstract void RenderGraph(IGraphOptions graphOptions);
        public abstract void NotifyGraphMouseDoubleClick(MouseEventArgs e);

        /// <summary>
        /// The Y label goes to the left title and the X label to the bottom title.
        /// </summary>
        public virtual void SetAxisLabels(string labelAxisX, string labelAxisY)
        {
            Chart.TitleLeft.Text = labelAxisY;
            Chart.TitleBottom.Text = labelAxisX;
        }

        public virtual void SetGraphPlotControlVm(IGraphPlotControlVM newGraphPlotControlVm)
        {
            // Null is rejected, so once set the view model reference always stays non-null.
            if(newGraphPlotControlVm == null)
                throw new ArgumentNullException("newGraphPlotControlVm");
            GraphPlotControlVm = newGraphPlotControlVm;
        }

        public virtual void SetGraphOptions(IGraphOptions options)
        {
            GraphOptions = options;
            // With ShowDataCoordinates the tooltip reads "x, y" with up to two decimals each;
            // otherwise an empty format string is set. SetToolTipFormats can later refine both
            // parts from the plotted data.
            Chart.Tooltips.FormatString = options.ShowDataCoordinates ? NumericXDataValueFormat + ", " + NumericDataValueFormat : string.Empty;
            // Scroll bars follow one shared option for both axes, while gridlines are toggled per
            // axis and per major/minor kind.
            Chart.Axis.X.ScrollScale.Visible = options.ShowAxisScrollBar;
            Chart.Axis.Y.ScrollScale.Visible = options.ShowAxisScrollBar;
            Chart.Axis.X.MinorGridLines.Visible = options.ShowXAxisMinorGridlines;
            Chart.Axis.Y.MinorGridLines.Visible = options.ShowYAxisMinorGridlines;
            Chart.Axis.X.MajorGridLines.Visible = options.ShowXAxisMajorGridlines;
            Chart.Axis.Y.MajorGridLines.Visible = options.ShowYAxisMajorGridlines;
        }

        /// <summary>
        /// Initializes the Graph
        /// </summary>
        /// <param name="chart">The chart instance</param>
        /// <exception cref="ArgumentNullException">Thrown if the chart instance is null</exception>
        public virtual void Initialize(UltraChart chart)
        {
            if (chart == null)
                throw new ArgumentNullException("chart");
            Chart = chart;
            // These new details carry no range yet; SetAxisXRange and SetAxisYRange replace them
            // with ranged ones.
            YAxisDetails = new AxisDetails(ViewControllerAxisType.Y);
            XAxisDetails = new AxisDetails(ViewControllerAxisType.X);
        }

        public virtual void NotifyGraphSizeChanged(EventArgs e)
        {
            // Only forces a redraw; axis ranges and title truncation are not recalculated on
            // resize.
            Chart.Refresh();
        }

        /// <summary>
        /// The hooks below are no-ops in this class; subclasses override the ones they respond to.
        /// </summary>
        public virtual void NotfyGraphMouseDown(MouseEventArgs e)
        { }

        public virtual void NotifyGraphMouseUp(MouseEventArgs e)
        { }

        public virtual void NotifyGraphMouseMove(MouseEventArgs e)
        { }

        public virtual void NotifyGraphScaling(ChartScrollScaleEventArgs e)
        { }

        public virtual void InitializeChart(Collection<WellControlViewModel> selectedWells)
        { }

        public virtual void PlotSeries(SmpXySeries series, IEnumerable<System.Windows.Point> addedPoints, string traceName, bool isTraceVisible)
        { }

        public virtual void ScaleToData(double minYValue, double maxYValue, double minXValue, double maxXValue)
        { }

        public virtual void ScaleToLimits(double minYValue, double maxYValue)
        { }

        public virtual void ShowRawData()
        { }

        public virtual void ShowReducedData()
        { }

        public virtual bool ShowZoomWellOptionsDialog(IntPtr handle)
        {
            // The base implementation shows nothing and returns false.
            return false;
        }

        public virtual void SetAxisXRange(double xmin, double xmax)
        {
            // Rebuilds XAxisDetails and reapplies tick interval, label format and range for the
            // current axis type.
            InitializeXAxis(xmin, xmax);
        }

        public virtual void SetAxisYRange(double ymin, double ymax)
        {
            InitializeYAxis(ymin, ymax);
        }

        public virtual void UpdatePointInSeries(SmpXySeries series, int pointIndex, System.Windows.Point updatedPoint)
        { }

        public virtual void AddTrace(TraceVM traceVm)
        { }

        /// <summary>
        /// Applies the general options, then fonts, then title truncation. Truncation relies on the
        /// chart's current Width and Height and, when present, the rendered axis layers.
        /// </summary>
        protected void SetGraphOptionsForGraphControl(IGraphOptions options)
        {
            SetGraphOptions(options);
            // Defaults are used only when both font names are missing, and they are written into
            // the options object itself, so later calls find them already set.
            if (options.GraphTitleFontType.FontName == null && options.GraphAxisFontType.FontName == null)
            {
                options.GraphTitleFontType.FontName = options.GraphAxisFontType.FontName = "Arial";
                options.GraphTitleFontType.FontSize = options.GraphAxisFontType.FontSize = 12;
                options.GraphTitleFontType.FontWeight = options.GraphAxisFontType.FontWeight = true;
                options.GraphTitleFontType.FontStyle = options.GraphAxisFontType.FontStyle = false;
            }
            // SetFont keeps the chart's existing font when the requested one cannot be built.
            Chart.TitleTop.Font = SetFont(Chart.TitleTop.Font, options.GraphTitleFontType);
            Chart.TitleLeft.Font = SetFont(Chart.TitleLeft.Font, options.GraphAxisFontType);
            Chart.TitleBottom.Font = SetFont(Chart.TitleBottom.Font, options.GraphAxisFontType);
            // Every title band gets a fixed extent of 35 pixels.
            Chart.TitleLeft.Extent = 35;
            Chart.TitleBottom.Extent = 35;
            Chart.TitleTop.Extent = 35;
            // The 1x1 bitmap only supplies a Graphics object for MeasureString; nothing is drawn
            // into it.
            var bitmap = new Bitmap(1, 1);
            Graphics graphics = Graphics.FromImage(bitmap);
            if (XAxis != null)
            {
                // Margins come from the axis line's start X and from the gap between its end and
                // the chart's right edge, so a left-aligned, truncated title lines up over the
                // axis.
                var right = Chart.Width - ((ChartAxisLayer)XAxis).axisLineEnd.X;
                var left = ((ChartAxisLayer)XAxis).axisLineStart.X;
                var width = graphics.MeasureString(Chart.TitleTop.Text, Chart.TitleTop.Font).Width;
                // A title wider than the axis is left-aligned and cut by GetTitle. Example: a 300
                // px axis and a 420 px title keep only as many characters as fit, together with
                // "...", within 300 px.
                if (XAxis.MapRange < width)
                {
                    Chart.TitleTop.Margins.Left = left;
                    Chart.TitleTop.Margins.Right = right;
                    Chart.TitleTop.HorizontalAlign = StringAlignment.Near;
                    var title = string.Empty;
                    title = GetTitle(graphics, "...", title, Chart.TitleTop);
                    Chart.TitleTop.Text = title + "...";
                }
                else
                {
                    Chart.TitleTop.HorizontalAlign = StringAlignment.Center;
                }
                width = graphics.MeasureString(Chart.TitleBottom.Text, Chart.TitleBottom.Font).Width;
                if (XAxis.MapRange < width)
                {
                    Chart.TitleBottom.Margins.Left = left;
                    Chart.TitleBottom.Margins.Right = right;
                    Chart.TitleBottom.HorizontalAlign = StringAlignment.Near;
                    var title = string.Empty;
                    title = GetTitle(graphics, "...", title, Chart.TitleBottom);
                    Chart.TitleBottom.Text = title + "...";
                }
                else
                {
                    Chart.TitleBottom.HorizontalAlign = StringAlignment.Center;
                }
            }
            else
            {
                // Without axis layers the usable width is estimated, e.g. a 600 px chart gives 600
                // − 90 = 510 px.
                var availChartWidth = Chart.Width - Horizontalmargin;
                var labelWidth = graphics.MeasureString(Chart.TitleTop.Text, Chart.TitleTop.Font).Width;
                var result = string.Empty;
                if (availChartWidth < labelWidth)
                {
                    Chart.TitleTop.Margins.Left = 83;
                    Chart.TitleTop.HorizontalAlign = StringAlignment.Near;
                    var titleCounter = 0;
                    // Characters are appended until the prefix reaches the available width plus 25
                    // px of slack or the text ends; the character that crosses the limit is kept,
                    // and "..." is then added.
                    do
                    {
                        result += Chart.TitleTop.Text[titleCounter];
                        labelWidth = graphics.MeasureString(result, Chart.TitleTop.Font).Width;
                        titleCounter++;
                    }
                    while (titleCounter < Chart.TitleTop.Text.Length && labelWidth < availChartWidth + 25);
                    Chart.TitleTop.Text = result + "...";
                }
                labelWidth = graphics.MeasureString(Chart.TitleBottom.Text, Chart.TitleBottom.Font).Width;
                if (availChartWidth < labelWidth)
                {
                    Chart.TitleBottom.Margins.Left = 83;
                    Chart.TitleBottom.HorizontalAlign = StringAlignment.Near;
                    result = string.Empty;
                    var titleCounter = 0;
                    do
                    {
                        result += Chart.TitleBottom.Text[titleCounter];
                        labelWidth = graphics.MeasureString(result, Chart.TitleBottom.Font).Width;
                        titleCounter++;
                    }
                    while (titleCounter < Chart.TitleBottom.Text.Length && labelWidth < availChartWidth + 25);
                    Chart.TitleBottom.Text = result + "...";
                }
            }
            // Compares the title width with the negated Y pixel span. This matches GetBorderBox,
            // where Map(RangeMin) minus Map(RangeMax) gives a positive height.
            if (YAxis != null)
            {
                var width = graphics.MeasureString(Chart.TitleLeft.Text, Chart.TitleLeft.Font).Width;
                if (YAxis.MapRange * -1 < width)
                {
                    // These margins are applied only when truncating here, while the fallback
                    // branch below applies them in every case.
                    Chart.TitleLeft.Margins.Top = -25;
                    Chart.TitleLeft.Margins.Bottom = 25;
                    Chart.TitleLeft.HorizontalAlign = StringAlignment.Near;
                    var result = string.Empty;
                    var titleCounter = 0;
                    do
                    {
                        result += Chart.TitleLeft.Text[titleCounter];
                        width = graphics.MeasureString(result, Chart.TitleLeft.Font).Width;
                        titleCounter++;
                    }
                    while (titleCounter < Chart.TitleLeft.Text.Length && width < YAxis.MapRange * -1);
                    Chart.TitleLeft.Text = result + "...";
                }
                else
                {
                    Chart.TitleLeft.HorizontalAlign = StringAlignment.Center;
                }
            }
            else
            {
                // Fallback usable height subtracts the vertical margin twice, e.g. 500 − 170 = 330
                // px; truncation then allows 25 px beyond that.
                var availChartHeight = Chart.Height - (Verticalmargin * 2);
                Chart.TitleLeft.Margins.Top = -25;
                Chart.TitleLeft.Margins.Bottom = 25;
                var widht = graphics.MeasureString(Chart.TitleLeft.Text, Chart.TitleLeft.Font).Width;
                if (availChartHeight < widht)
                {
                    Chart.TitleLeft.HorizontalAlign = StringAlignment.Near;
                    var result = string.Empty;
                    var titleCounter = 0;
                    do
                    {
                        result += Chart.TitleLeft.Text[titleCounter];
                        widht = graphics.MeasureString(result, Chart.TitleLeft.Font).Width;
                        titleCounter++;
                    }
                    while (titleCounter < Chart.TitleLeft.Text.Length && widht < availChartHeight + 25);
                    Chart.TitleLeft.Text = result + "...";
                }
            }
        }

        /// <summary>
        /// Returns one axis to its unzoomed state: the window in AxisDetails goes back to the full
        /// range, scroll scale to 1 and scroll position to 0. When bResetMinMax is true, the
        /// chart's range is also restored from AxisDetails, writing each bound only if it differs.
        /// </summary>
        protected void ResetZoomingAndScrolling(ViewControllerAxisType axis, bool bResetMinMax)
        {
            AxisAppearance axisAppearance = GetAxisObject(axis);
            AxisDetails axisDetails = GetAxisDetails(axis);
            if (bResetMinMax)
            {
                if (axisAppearance.RangeMin != axisDetails.RangeMin)
                    axisAppearance.RangeMin = axisDetails.RangeMin;
                if (axisAppearance.RangeMax != axisDetails.RangeMax)
                    axisAppearance.RangeMax = axisDetails.RangeMax;
            }
            axisDetails.WindowMax = axisDetails.RangeMax;
            axisDetails.WindowMin = axisDetails.RangeMin;
            axisAppearance.ScrollScale.Scale = 1;
            axisAppearance.ScrollScale.Scroll = 0;
            axisAppearance.TickmarkStyle = AxisTickStyle.DataInterval;
            axisAppearance.TickmarkPercentage = 10;
        }

        /// <summary>
        /// Applies the current zoom window as a linear range split into ten tick intervals, e.g. a
        /// window of 20..70 gives an interval of 5.
        /// </summary>
        protected void InitializeAxisTickMarks(ViewControllerAxisType axis)
        {
            AxisAppearance axisAppearance = GetAxisObject(axis);
            AxisDetails axisDetails = GetAxisDetails(axis);
            axisAppearance.NumericAxisType = NumericAxisType.Linear;
            axisAppearance.RangeMin = axisDetails.WindowMin;
            axisAppearance.RangeMax = axisDetails.WindowMax;
            axisAppearance.TickmarkStyle = AxisTickStyle.Percentage;
            axisAppearance.TickmarkInterval = (axisAppearance.RangeMax - axisAppearance.RangeMin) / 10.0;
        }

        private AxisDetails GetAxisDetails(ViewControllerAxisType axisType)
        {
            // Only X selects the X details; any other axis type falls through to Y.
            AxisDetails axisDetails = axisType == ViewControllerAxisType.X ? XAxisDetails : YAxisDetails;
            return axisDetails;
        }

        private AxisAppearance GetAxisObject(ViewControllerAxisType axisType)
        {
            AxisAppearance axisAppearance = axisType == ViewControllerAxisType.X ? Chart.Axis.X : Chart.Axis.Y;
            return axisAppearance;
        }

        /// <summary>
        /// Does nothing unless data coordinates are shown. It collects every point of every plotted
        /// trace and picks formats from the largest number of decimal places found; with no points,
        /// the formats from SetGraphOptions remain.
        /// </summary>
        protected void SetToolTipFormats()
        {
            var isToolTipEnabled = GraphOptions.ShowDataCoordinates;
            if(isToolTipEnabled)
            {
                var traceCoordinates = GraphPlotControlVm.Plots.SelectMany(x => x.Trace.GetPoints()).ToList();
                if (traceCoordinates != null && traceCoordinates.Any())
                {
                    // Example: Y values 1.5 and 2.125 give precision 3, and the max Y of 2.125 is
                    // not above 10000, so Y becomes "<DATA_VALUE:0.###>". A Y precision above 4 or
                    // any Y above 10000 switches Y to scientific, while X always stays
                    // fixed-point, capped at eight places.
                    var yMaxPrecision = traceCoordinates.Select(x => GetPrecesion(x.Y)).Max();
                    var xMaxPrecision = traceCoordinates.Select(x => GetPrecesion(x.X)).Max();
                    var maxYValue = 10000;
                    var maxPrecision = 4;
                    var xTootipFormat = GetPrecisionAxisFormatString(NumericXDataValueFormat, xMaxPrecision);
                    var yFormatString = yMaxPrecision <= maxPrecision && !(traceCoordinates.Max(x => x.Y) > maxYValue)
                        ? GetPrecisionAxisFormatString(NumericDataValueFormat, yMaxPrecision)
                        : ScientificDataValueFormat;
                    SetTooltipFormatString(xTootipFormat, yFormatString);
                }
            }
        }

        /// <summary>
        /// Builds a prefix of the title one character at a time until the prefix plus the ellipsis
        /// width reaches the X axis pixel length or the text ends. The caller appends the ellipsis.
        /// XAxis is used even for the bottom title.
        /// </summary>
        private string GetTitle(Graphics graphics, string ellipses, string title, TitleAppearance titleType)
        {
            var titleCounter = 0;
            float titleWidth;
            var ellipsesWidth = graphics.MeasureString(ellipses, titleType.Font).Width;
            do
            {
                title += titleType.Text[titleCounter];
                titleWidth = graphics.MeasureString(title, titleType.Font).Width;
                titleCounter++;
            }
            while (titleCounter < titleType.Text.Length && titleWidth + ellipsesWidth < XAxis.MapRange);
            return title;
        }

        /// <summary>
        /// Combines the bold and italic flags into one style and builds a pixel-sized font. An
        /// ArgumentException from the Font constructor is traced, and the given default font is
        /// returned instead.
        /// </summary>
        private static Font SetFont(Font defaultFont, FontViewModel vModel)
        {
            try
            {
                var fontWeight = vModel.FontWeight ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular;
                var fontStyle = vModel.FontStyle ? System.Drawing.FontStyle.Italic : System.Drawing.FontStyle.Regular;
                return new Font(vModel.FontName, vModel.FontSize, fontWeight | fontStyle, GraphicsUnit.Pixel);
            }
            catch (ArgumentException ex)
            {
                System.Diagnostics.Trace.WriteLine("Setting Font: " + ex.Message);
            }
            return defaultFont;
        }

        private void InitializeXAxis(double rangeMin, double rangeMax)
        {
            // A new instance replaces the old one, so values held by the previous XAxisDetails are
            // not carried over.
            XAxisDetails = new AxisDetails(ViewControllerAxisType.X);
            XAxisDetails.RangeMin = rangeMin;
            XAxisDetails.RangeMax = rangeMax;
            if(!IsScaleToData)
            {
                MinimumXValue = rangeMin;
                MaximumXValue = rangeMax;
            }
            // Reads the chart's current numeric axis type, so that type must already be set, for
            // example through SetChartAxisNumericAxisType.
            SetXAxisType(Chart.Axis.X.NumericAxisType);
            Chart.Axis.X.Extent = 30;
        }

        private void InitializeYAxis(double rangeMin, double rangeMax)
        {
            YAxisDetails = new AxisDetails(ViewControllerAxisType.Y);
            YAxisDetails.RangeMin = rangeMin;
            YAxisDetails.RangeMax = rangeMax;
            SetYAxisType(Chart.Axis.Y.NumericAxisType);
            Chart.Axis.Y.Extent = 40;
        }

        /// <summary>
        /// Configures tick style, gridline draw styles, range, tick interval and label format for
        /// the X axis.
        /// </summary>
        private void SetXAxisType(NumericAxisType axisType)
        {
            Chart.Axis.X.TickmarkStyle = AxisTickStyle.Percentage;
            Chart.Axis.X.TickmarkIntervalType = AxisIntervalType.Ticks;
            Chart.Axis.X.MajorGridLines.DrawStyle = LineDrawStyle.Solid;
            Chart.Axis.X.MinorGridLines.DrawStyle = LineDrawStyle.Dash;
            if (axisType == NumericAxisType.Logarithmic)
            {
                Chart.Axis.X.NumericAxisType = NumericAxisType.Logarithmic;
                // On a logarithmic axis, labels use scientific notation when the range reaches
                // below 0.0001 or above 10000, and up to eight decimals otherwise. The tick
                // interval is fixed at 1 and the range is made custom.
                if (XAxisDetails.RangeMin < 0.0001 || XAxisDetails.RangeMax > 10000)
                {
                    Chart.Axis.X.Labels.ItemFormatString = "<DATA_VALUE:0.###e-0>";
                }
                else
                {
                    Chart.Axis.X.Labels.ItemFormatString = GetPrecisionAxisFormatString(NumericDataValueFormat, 8);
                }
                Chart.Axis.X.TickmarkInterval = 1;
                Chart.Axis.X.RangeMin = XAxisDetails.RangeMin;
                Chart.Axis.X.RangeMax = XAxisDetails.RangeMax;
                Chart.Axis.X.RangeType = AxisRangeType.Custom;
            }
            else
            {
                Chart.Axis.X.NumericAxisType = NumericAxisType.Linear;
                Chart.Axis.X.RangeMin = XAxisDetails.RangeMin;
                Chart.Axis.X.RangeMax = XAxisDetails.RangeMax;
                // Width handed to the calculator: chart width minus 90 px.
                var remainingWidth = Chart.Width - Horizontalmargin;
                if(GraphOptions != null && GraphOptions.AutoscaleXAxis)
                {                    
                    // Only the minimum and the increment from the calculator are applied; the
                    // chart's RangeMax stays at the raw range maximum.
                    var xAxisRange =
                        AxisAutoScaleCalculator.Calculate(XAxisDetails.RangeMin, XAxisDetails.RangeMax,
                            remainingWidth, XAxisMinimumTickIncrement);
                    Chart.Axis.X.RangeMin = xAxisRange.Min;
                    Chart.Axis.X.TickmarkInterval = xAxisRange.Increment;
                    Chart.Axis.X.Labels.ItemFormatString = ResetAxisLabelItemString(Chart.Axis.X.TickmarkInterval, ViewControllerAxisType.X);
                }
                else if(GraphPlotControlVm != null)
                {
                    // A tenth of the span is rounded by the view model, then ResetTickMarkInterval
                    // adjusts it. Example: range 0..100 gives 10, and if it rounds to 10, the
                    // ratio 100/10 = 10 doubles it to 20.
                    Chart.Axis.X.TickmarkInterval = GraphPlotControlVm.RoundToNearestScale((Chart.Axis.X.RangeMax - Chart.Axis.X.RangeMin) / 10);
                    Chart.Axis.X.TickmarkInterval = ResetTickMarkInterval(Chart.Axis.X.RangeMax, Chart.Axis.X.TickmarkInterval);
                    Chart.Axis.X.Labels.ItemFormatString = ResetAxisLabelItemString(Chart.Axis.X.TickmarkInterval, ViewControllerAxisType.X);
                }
                else
                {
                    // Without a view model, the interval is a plain tenth of the span with up to
                    // eight decimals.
                    Chart.Axis.X.TickmarkInterval = (Chart.Axis.X.RangeMax - Chart.Axis.X.RangeMin) / 10.0;
                    Chart.Axis.X.Labels.ItemFormatString = GetPrecisionAxisFormatString(NumericDataValueFormat, 8);
                }
            }
            // LogBase is set in both branches but only affects logarithmic axes.
            Chart.Axis.X.LogBase = 10;
        }

        /// <summary>
        /// Moves the ratio maxValue/interval into a 3..10 band. It doubles until the ratio falls
        /// below 10, or halves at most twice while the ratio is at or below 3. Examples: max 100
        /// with interval 5 goes 10 → 20 (ratio 5), and max 10 with interval 5 (ratio 2) halves to
        /// 2.5 (ratio 4). Both tests use the original interval.
        /// </summary>
        private static double ResetTickMarkInterval(double maxValue, double interval)
        {
            var newInterval = interval;
            if(maxValue/interval >= 10)
            {
                newInterval = interval*2;
                for(; maxValue/newInterval >= 10; newInterval *= 2)
                {}
            }
            if(maxValue/interval <= 3)
            {
                newInterval = interval/2;
                if(maxValue/newInterval <= 3)
                    newInterval = newInterval/2;
            }
            return newInterval;
        }

        /// <summary>
        /// Chooses a label format from the tick interval. Intervals at or beyond 0.00001/100000 for
        /// X, or 0.0001/10000 for Y, go scientific. Otherwise the interval's decimal scale sets the
        /// places: 0.25 gives "&lt;DATA_VALUE:0.##&gt;" and 5 gives "&lt;DATA_VALUE:0.#&gt;". The
        /// default of 3 or 4 places applies only when neither test holds, e.g. for NaN.
        /// </summary>
        private string ResetAxisLabelItemString(double interval, ViewControllerAxisType axisType)
        {
            var minExponentialValue = axisType == ViewControllerAxisType.X ? 0.00001 : 0.0001;
            var maxExponentialValue = axisType == ViewControllerAxisType.X ? 100000 : 10000;
            var labelRange = axisType == ViewControllerAxisType.X ? 3 : 4;
            var itemString = GetPrecisionAxisFormatString(NumericDataValueFormat, labelRange);
            if (interval <= minExponentialValue || interval >= maxExponentialValue)
            {
                itemString = ScientificDataValueFormat;
            }
            else if(interval > 0)
            {
                itemString = GetPrecisionAxisFormatString(NumericDataValueFormat, GetPrecesion(interval));
            }
            return itemString;
        }

        /// <summary>
        /// Mirrors SetXAxisType, using the usable height and a minimum increment of 40, with a
        /// fallback label precision of 5 decimals.
        /// </summary>
        private void SetYAxisType(NumericAxisType axisType)
        {
            Chart.Axis.Y.TickmarkStyle = AxisTickStyle.Percentage;
            Chart.Axis.Y.TickmarkIntervalType = AxisIntervalType.Ticks;
            Chart.Axis.Y.MajorGridLines.DrawStyle = LineDrawStyle.Solid;
            Chart.Axis.Y.MinorGridLines.DrawStyle = LineDrawStyle.Dash;
            if (axisType == NumericAxisType.Logarithmic)
            {
                Chart.Axis.Y.NumericAxisType = NumericAxisType.Logarithmic;
                Chart.Axis.Y.TickmarkInterval = 1;
                if (YAxisDetails.RangeMin < 0.0001 || YAxisDetails.RangeMax > 10000)
                {
                    Chart.Axis.Y.Labels.ItemFormatString = "<DATA_VALUE:0.###e-0>";
                }
                else
                {
                    Chart.Axis.Y.Labels.ItemFormatString = GetPrecisionAxisFormatString(NumericDataValueFormat, 8);
                }
                Chart.Axis.Y.RangeMin = YAxisDetails.RangeMin;
                Chart.Axis.Y.RangeMax = YAxisDetails.RangeMax;
                Chart.Axis.Y.RangeType = AxisRangeType.Custom;
            }
            else
            {
                Chart.Axis.Y.NumericAxisType = NumericAxisType.Linear;
                Chart.Axis.Y.RangeMin = YAxisDetails.RangeMin;
                Chart.Axis.Y.RangeMax = YAxisDetails.RangeMax;
                var remainingHeight = Chart.Height - Verticalmargin - Verticalmargin;
                if (GraphOptions != null && GraphOptions.AutoscaleYAxis)
                {
                    var yAxisRange =
                        AxisAutoScaleCalculator.Calculate(YAxisDetails.RangeMin, YAxisDetails.RangeMax,
                            remainingHeight, YAxisMinimumIncrement);
                    Chart.Axis.Y.RangeMin = yAxisRange.Min;
                    Chart.Axis.Y.TickmarkInterval = yAxisRange.Increment;
                    Chart.Axis.Y.Labels.ItemFormatString = ResetAxisLabelItemString(Chart.Axis.Y.TickmarkInterval, ViewControllerAxisType.Y);
                }
                else if (GraphPlotControlVm != null)
                {
                    Chart.Axis.Y.TickmarkInterval = GraphPlotControlVm.RoundToNearestScale((Chart.Axis.Y.RangeMax - Chart.Axis.Y.RangeMin) / 10);
                    Chart.Axis.Y.TickmarkInterval = ResetTickMarkInterval(Chart.Axis.Y.RangeMax, Chart.Axis.Y.TickmarkInterval);
                    Chart.Axis.Y.Labels.ItemFormatString = ResetAxisLabelItemString(Chart.Axis.Y.TickmarkInterval, ViewControllerAxisType.Y);
                }
                else
                {
                    Chart.Axis.Y.TickmarkInterval = (Chart.Axis.Y.RangeMax - Chart.Axis.Y.RangeMin) / 10.0;
                    Chart.Axis.Y.Labels.ItemFormatString = GetPrecisionAxisFormatString(NumericDataValueFormat, 5);
                }
            }
            Chart.Axis.Y.LogBase = 10;

            // Y labels reuse the X label font so both axes look alike.
            Chart.Axis.Y.Labels.Font = Chart.Axis.X.Labels.Font;
        }

        /// <summary>
        /// Keeps the text before the dot and rebuilds the fraction as '#' repeated min(precision,
        /// 8) times, with at least one. Example: ("&lt;DATA_VALUE:0.##&gt;", 3) gives
        /// "&lt;DATA_VALUE:0.###&gt;", and a precision of 12 gives eight '#'.
        /// </summary>
        private string GetPrecisionAxisFormatString(string formatString, int precision)
        {
            const int maxYPrecision = 8;
            var formatParts = formatString.Split('.');
            if (formatParts.Length != 2)
                return string.Empty;
            var result = formatParts[0] + ".";
            if (precision == 0)
                result += '#';
            for (var counter = 0; counter < Math.Min(precision, maxYPrecision); counter++)
            {
                result += '#';
            }
            result += ">";
            return result;
        }

        /// <summary>
        /// Returns the number of decimal places the value has as a decimal: byte 2 of the flags
        /// element from decimal.GetBits holds the scale on little-endian platforms. Examples: 0.25
        /// gives 2 and 40 gives 0. Values above the bound skip the cast to decimal, which overflows
        /// for doubles beyond decimal's range, and yield 0, the scale of a decimal built with scale
        /// argument 0.
        /// </summary>
        private int GetPrecesion(double interval)
        {
            if (interval > 7.922816251426434E+28)
                return BitConverter.GetBytes(decimal.GetBits(new decimal(-1, -1, -1, false, 0))[3])[2];
            return BitConverter.GetBytes(decimal.GetBits((decimal)interval)[3])[2];
        }

        private void SetTooltipFormatString(string xTootipFormat, string yFormatString)
        {
            // Uses the same "x, y" pattern as SetGraphOptions, and an empty string when
            // coordinates are hidden.
            Chart.Tooltips.FormatString = GraphOptions.ShowDataCoordinates ? xTootipFormat + ", " + yFormatString : string.Empty;
        }

        /// <summary>
        /// Maps the axis ranges to a pixel rectangle whose top-left corner is (Map(X min), Map(Y
        /// max)), with width and height from the mapped differences. If either Y bound maps to NaN
        /// or infinity, an empty rectangle is returned.
        /// </summary>
        protected Box GetBorderBox(IAdvanceAxis xAxis, IAdvanceAxis yAxis)
        {
            var yInPixelsMax = yAxis.Map(Chart.Axis.Y.RangeMax);
            var yInPixelsMIN = yAxis.Map(Chart.Axis.Y.RangeMin);
            if (!double.IsNaN(yInPixelsMax) && !double.IsInfinity(yInPixelsMax) && !double.IsNaN(yInPixelsMIN) && !double.IsInfinity(yInPixelsMIN))
            {
                var pixelY = Convert.ToInt32(yInPixelsMax);
                var pixelX = (int)xAxis.Map(Chart.Axis.X.RangeMin);
                var width = (int)xAxis.Map(Chart.Axis.X.RangeMax) - (int)xAxis.Map(Chart.Axis.X.RangeMin);
                var height = (int)yAxis.Map(Chart.Axis.Y.RangeMin) - (int)yAxis.Map(Chart.Axis.Y.RangeMax);
                return new Box(new System.Drawing.Point(pixelX, pixelY), width, height);
            }
            return new Box(new Rectangle());
        }

        /// <summary>
        /// Linear search of SceneGraph for the first primitive whose Path equals the given path;
        /// returns -1 when none matches. SceneGraph must be assigned first.
        /// </summary>
        protected int GetIndexOfBorderBox(string path)
        {
            var index = -1;
            for (var counter = 0; counter < SceneGraph.Count; counter++)
            {
                if (SceneGraph[counter].Path == path)
                {
                    index = counter;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Returns silently when there is no view model or the graph appearance command is
        /// disabled. The dialog edits EditGraphAppearance, and only on OK (ShowDialog true) are the
        /// options committed, stored and rendered; on cancel nothing is committed or re-rendered.
        /// </summary>
        protected void ShowGraphAppearanceDialog()
        {
            if(GraphPlotControlVm == null || !ApplicationController.DocumentController.CommandController.IsGraphAppearanceButtonEnabled)
                return;
            var graphOptions = GraphPlotControlVm.EditGraphAppearance;
            using (var graphAppearance = new AppearanceDialog(graphOptions) { Owner = System.Windows.Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner })
            {
                if (graphAppearance.ShowDialog() == true)
                {
                    GraphPlotControlVm.CommitAppearanceEditedGraphSection(graphOptions);
                    GraphOptions = graphOptions;
                    RenderGraph(graphOptions);
                }
            }
        }

        protected void SetChartAxisNumericAxisType(IGraphOptions graphOptions)
        {
            // AxisScale.Linear maps to a linear axis and every other value to logarithmic. Call
            // this before SetAxisXRange/SetAxisYRange, since they read this type.
            Chart.Axis.X.NumericAxisType = graphOptions.XAxisScaleProperty == AxisScale.Linear ? NumericAxisType.Linear : NumericAxisType.Logarithmic;
            Chart.Axis.Y.NumericAxisType = graphOptions.YAxisScaleProperty == AxisScale.Linear ? NumericAxisType.Linear : NumericAxisType.Logarithmic;
        }
    }
}
