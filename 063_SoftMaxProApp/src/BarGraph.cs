/*
 * Draws numeric series as a column chart and then edits the chart's scene graph to re-space bars,
 * add value labels, error bars, a border and an outline around a hovered x-axis label. RenderGraph
 * clears and configures the chart, builds series through the injected factory, and stores the
 * label options that the scene-graph pass reads later. When the chart fills its scene graph,
 * NotifyGraphFillSceneGraph runs its steps in a fixed order, because later steps read bar
 * rectangles resized by earlier ones. Mouse handlers track the label under the cursor and open a
 * TextBox on double-click. Committed text becomes a custom alias through the series collection
 * from the last render, and the graph is then rendered again.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Infragistics.UltraChart.Core;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Core.Util;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.Win.UltraWinChart;
using SoftMaxPro.ViewController;
using NumericSeries = Infragistics.UltraChart.Resources.Appearance.NumericSeries;
using PrimitiveCollection = System.Collections.Generic.List<Infragistics.UltraChart.Core.Primitives.Primitive>;

namespace SoftMaxProApp
{
    using System.Drawing.Drawing2D;
    using SoftMaxProApp.Graph;

    using SystemColors = Infragistics.UltraChart.Shared.Styles.SystemColors;
    using ApplicationController = SoftMaxPro.ApplicationController;

    /// <summary>
    /// This class is implementation of SmpGraph for bar graph.
    /// </summary>
    public class BarGraph : SmpGraph
    {
        /// <summary>
        /// Builds the series collection from the view model in RenderGraph; it is injected so
        /// another implementation can be supplied.
        /// </summary>
        private readonly INumericSeriesCollectionFactory mFactory;
        /// <summary>
        /// Applied in SetXAxisLayoutBehavior to orient the axis labels as the graph options direct.
        /// </summary>
        private readonly IAxisLabelStyleConfigurator mAxisLabelStyleConfigurator;
        /// <summary>
        /// This and the next two fields are copied from the graph options at the end of RenderGraph
        /// and read by AddBarValues during the scene-graph pass, so they reflect the most recent
        /// render.
        /// </summary>
        private bool mShowChartLabel;
        private bool mShowVerticalBarValue;
        private int mSignificantDigits;
        /// <summary>
        /// A single style object shared by every bar value label; AddBarValues overwrites its
        /// orientation and alignment for each bar.
        /// </summary>
        private readonly LabelStyle mLabelStyle;
        /// <summary>
        /// The TextBox open for editing an x label, or null when no edit is in progress; set by
        /// EditXAxisLabel and cleared whenever an edit is committed or cancelled.
        /// </summary>
        private TextBox mXLabelEditor;
        /// <summary>
        /// The result of the last RenderGraph; UpdateXAxisSeriesLabel writes aliases through it. It
        /// is null before the first render or when the factory returns null.
        /// </summary>
        private INumericSeriesCollection mNumericSeriesCollection;
        /// <summary>
        /// The x-axis label text under the mouse, set by NotifyGraphMouseMove;
        /// ShowEditableAxisLabels draws an outline around it.
        /// </summary>
        private Text mEditableXLabel;

        /// <summary>
        /// Initializes a new instance of the <see cref="BarGraph"/> class.
        /// </summary>
        /// 
        public BarGraph()
            : this(new NumericSeriesCollectionFactory(), new AxisLabelStyleConfigurator())
        {
        }

        /// <summary>
        /// Supplies the font used for the bar value labels.
        /// </summary>
        readonly ChartTextAppearance mChartTextAppearance = new ChartTextAppearance();
        /// <summary>
        /// Initializes a new instance of the <see cref="BarGraph"/> class.
        /// </summary>
        /// <param name="factory">The factory.</param>
        /// <param name="axisLabelStyleConfigurator"></param>
        /// <exception cref="ArgumentNullException">factory</exception>
        public BarGraph(INumericSeriesCollectionFactory factory, IAxisLabelStyleConfigurator axisLabelStyleConfigurator)
        {
            // Both dependencies are checked before any field is assigned, so a failed construction
            // leaves no half-set instance.
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            if (axisLabelStyleConfigurator == null)
            {
                throw new ArgumentNullException("axisLabelStyleConfigurator");
            }

            mFactory = factory;
            mAxisLabelStyleConfigurator = axisLabelStyleConfigurator;

            // IsGraphControl stays false until the first RenderGraph finishes, which keeps
            // NotifyGraphMouseDoubleClick from acting on an unrendered chart.
            DisplayGraphBorder = true;
            IsGraphControl = false;
            mLabelStyle = new LabelStyle();
            //reset the axis scaling behaviors
            AxisAutoScaleCalculator= new DefaultAxisScaleCalculator();
        }

        /// <summary>
        /// Renders the graph.
        /// </summary>
        public override void RenderGraph(IGraphOptions graphOptions)
        {
            // Chart is supplied through Initialize; rendering before that throws.
            if (Chart == null)
            {
                throw new Exception(@"SMPBarGraph is not Initialized.");
            }

            // Series are cleared on each render so repeated calls do not pile up duplicate series.
            Chart.Series.Clear();
            //do not add X value labels
            Chart.Axis.X.Labels.Layout.BehaviorCollection.Clear();
            //do not show extra grid lines
            Chart.Axis.Y.ResetMajorGridLines();


            // With custom labels disabled, the stored custom labels are discarded, so enabling
            // them again later starts from an empty set.
            if (!graphOptions.EnableCustomXAxisLabels)
            {
                graphOptions.ClearCustomXAxisLabels();
            }

            SetGraphOptionsForGraphControl(graphOptions);

            // Chart type and axis labels get determined when AxisType is determined. (color, position etc)
            SetChartTypeAndAxisLabels();

            // The axis types tested here were just set by SetChartTypeAndAxisLabels, so that call
            // must come first. On a logarithmic axis the delegate makes the factory reject points
            // at or below zero, where a logarithm is undefined. For example, with a logarithmic Y
            // axis, (3, -2) and (3, 0) are dropped and (3, 0.5) is kept. A null delegate lets
            // every point through.
            AllowPointDelegate allowPointDelegate;
            if (Chart.Axis.X.NumericAxisType == NumericAxisType.Logarithmic ||
                Chart.Axis.Y.NumericAxisType == NumericAxisType.Logarithmic)
            {
                allowPointDelegate = delegate(double x, double y)
                {
                    if (Chart.Axis.X.NumericAxisType == NumericAxisType.Logarithmic && x <= 0d)
                    {
                        return false;
                    }

                    if (Chart.Axis.Y.NumericAxisType == NumericAxisType.Logarithmic && y <= 0d)
                    {
                        return false;
                    }

                    return true;
                };
            }
            else
            {
                allowPointDelegate = null;
            }

            // The axis type from the view model's axis details decides how the factory builds the
            // series.
            mNumericSeriesCollection = mFactory.Create(GraphPlotControlVm, GraphPlotControlVm.GraphPlotOptions.GraphAxisDetails.AxisType, allowPointDelegate);

            if (mNumericSeriesCollection != null)
            {
                // Overrides the X range that SetChartTypeAndAxisLabels took from the view model,
                // so that the range fits the number of bars.
                SetAxisRange(mNumericSeriesCollection);

                foreach (var numericSeries in mNumericSeriesCollection.SeriesCollection)
                {
                    Chart.Series.Add(numericSeries);
                }
            }

            // These options are only read later, when the chart fills its scene graph and
            // AddBarValues runs.
            mShowChartLabel = graphOptions.ShowChartLabel;

            mShowVerticalBarValue = graphOptions.ShowVerticalBarValue;

            mSignificantDigits = graphOptions.SignificantDigit;

            // From here on, double-clicks may open the label editor or the appearance dialog.
            IsGraphControl = true;
        }

        /// <summary>
        /// Sets the dataset for a graphPlotControlVM into the Graph.
        /// </summary>
        /// <param name="newGraphPlotControlVm"></param>
        public override void SetGraphPlotControlVm(IGraphPlotControlVM newGraphPlotControlVm)
        {
            // The base call stores the view model first; the options and the zoom reset below read
            // it through GraphPlotControlVm.
            base.SetGraphPlotControlVm(newGraphPlotControlVm);
            SetGraphOptions(GraphPlotControlVm.GraphPlotOptions);
            ResetZoomingAndScrolling(AxisType.X, false);
            ResetZoomingAndScrolling(AxisType.Y, false);
        }

        /// <summary>
        /// Resets the chart to a legend-free column chart with a linear X axis. The Y axis is
        /// linear only when the Y scale option is Linear; any other value gives a logarithmic Y
        /// axis. The axis types are set before the ranges are applied, and SetAxisYRange is this
        /// class's override, which may lower the Y minimum.
        /// </summary>
        private void SetChartTypeAndAxisLabels()
        {
            Chart.ColumnChart.ChartText.Clear();
            Chart.Legend.Visible = false;
            Chart.ChartType = ChartType.ColumnChart;
            Chart.Axis.X.ResetRangeMin();
            Chart.Axis.Y.ResetRangeMin();
            Chart.Axis.X.NumericAxisType = NumericAxisType.Linear;
            Chart.Axis.Y.NumericAxisType = GraphOptions.YAxisScaleProperty == AxisScale.Linear ? NumericAxisType.Linear : NumericAxisType.Logarithmic;
            SetAxisXRange(GraphPlotControlVm.XAxisRangeMin, GraphPlotControlVm.XAxisRangeMax);
            SetAxisYRange(GraphPlotControlVm.YAxisRangeMin, GraphPlotControlVm.YAxisRangeMax);
            Chart.Axis.X.Labels.Visible = false;
            Chart.Axis.X.TickmarkIntervalType = AxisIntervalType.Auto;
            Chart.Axis.X.MajorGridLines.DrawStyle = LineDrawStyle.Solid;
            Chart.Axis.X.MinorGridLines.DrawStyle = LineDrawStyle.Dash;
            SetXAxisLayoutBehavior();
            SetAxisLabels(GraphOptions.XAxisLabel, GraphOptions.YAxisLabel);
            GraphPlotControlVm.UpdateGraphOptionsXAndYValues();
            Chart.TitleTop.Text = GraphPlotControlVm.GraphTitle;
            Chart.TitleTop.HorizontalAlign = StringAlignment.Center;
            Chart.Border.Color = Color.White;
            // The library's series spacing is turned off; UpdateSeriesSpaces adds the gaps itself.
            Chart.ColumnChart.SeriesSpacing = 0;
        }

        /// <summary>
        /// Sets the X range to the total point count across all series, padded by 10% on each side.
        /// For example, 3 series of 4 points give 12 points, a padding of 1.2 and a range of -1.2
        /// to 13.2. An empty collection gives 0 to 0.
        /// </summary>
        private void SetAxisRange(INumericSeriesCollection numericSeriesCollection)
        {
            var numberOfPointsInSeries = numericSeriesCollection.SeriesCollection.Sum(x => x.Points.Count);
            var spacingAdjustment = numberOfPointsInSeries * 0.1;

            Chart.Axis.X.RangeMin = -spacingAdjustment;
            Chart.Axis.X.RangeMax = numberOfPointsInSeries + spacingAdjustment;
        }

        /// <summary>
        /// Sets the x axis layout behavior.
        /// </summary>
        private void SetXAxisLayoutBehavior()
        {
            // The keys must match the tokens in the format strings set below, for example
            // "<X_Label>", so that the chart calls these renderers to produce label and tooltip
            // text.
            var labelHash = new Hashtable();
            labelHash.Add("X_Label", new BarGraphXSeriesLabelRenderer());
            labelHash.Add("Y_VALUE", new YAxisLabelRenderer());
            labelHash.Add("ToolTip_VALUE", new BarGraphToolTipRenderer());
            Chart.LabelHash = labelHash;
            Chart.Axis.Y.Labels.ItemFormatString = "<Y_VALUE>";
            Chart.Axis.Y.ResetMajorGridLines();

            // The series labels and the item labels use the same renderer, so both show the same X
            // text.
            Chart.Axis.X.Labels.SeriesLabels.FormatString = "<X_Label>";
            Chart.Axis.X.Labels.ItemFormatString = "<X_Label>";
            Chart.Tooltips.FormatString = "<ToolTip_VALUE>";
            
            Chart.Axis.X.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Center;
            Chart.Axis.X.Labels.HorizontalAlign = StringAlignment.Center;

            // Orient the axis labels as directed
            mAxisLabelStyleConfigurator.SetOrientation(Chart, GraphOptions.AxisLabelDetails);
        }

        /// <summary>
        /// Draws the graph border.
        /// </summary>
        /// <param name="e">The <see cref="FillSceneGraphEventArgs"/> instance containing the event data.</param>
        private void DrawGraphBorder(FillSceneGraphEventArgs e)
        {
            // A border is added only when both axes exist in the grid and a primitive with the
            // x-label path is found. Inserting at that index places the border ahead of that
            // primitive in the scene-graph list.
            IAdvanceAxis xAxis = e.Grid["X"] as IAdvanceAxis;
            IAdvanceAxis yAxis = e.Grid["Y"] as IAdvanceAxis;
            if (xAxis != null && yAxis != null)
            {
                int indexOfBorderBox = GetIndexOfBorderBox("Border.Title.Grid.X");
                if (indexOfBorderBox != -1)
                {
                    Box border = GetBorderBox(xAxis, yAxis);
                    SceneGraph.Insert(indexOfBorderBox, border);
                }
            }
        }

        /// <summary>
        /// Updates the series spaces.
        /// </summary>
        /// <param name="fillSceneGraphEventArgs">The fill scene graph event args.</param>
        private void UpdateSeriesSpaces(FillSceneGraphEventArgs fillSceneGraphEventArgs)
        {
            // Bars are boxes with a non-negative Row and Column. This excludes the boxes that
            // DrawErrorBarBoxForTooltip adds with Row and Column set to -1.
            var barsInChart = fillSceneGraphEventArgs.SceneGraph.OfType<Box>().Where(p => p.Row > -1 && p.Column > -1).ToList();
            if (barsInChart.Any())
            {
                // The margin is one eighth of the first bar's width, and it is left at both ends
                // of every series group.
                int spacing = (int)(barsInChart.First().rect.Width * 0.125);
                foreach (IGrouping<ISeries, Box> grouping in barsInChart.GroupBy(x => x.Series))
                {
                    // All bars of one series are laid out again at one width, with the leftover
                    // pixels moved to the start. For example, 4 bars of 40 px starting at x=100
                    // give a spacing of 5, a total of 160-10=150, a width of 37 and a remainder of
                    // 2. The first edge is 5+100+2=107, and the bars then start at 107, 144, 181
                    // and 218.
                    int totalWidth = grouping.Sum(x => x.rect.Width) - (spacing * 2);
                    int widthDifference = totalWidth / grouping.Count();
                    int remainingPixels = totalWidth - (widthDifference * grouping.Count());

                    int edge = spacing + grouping.First().rect.X + remainingPixels;
                    foreach (Box box in grouping)
                    {
                        Point point = box.rect.Location;
                        point.X = edge;
                        Size size = box.rect.Size;
                        size.Width = widthDifference;
                        box.rect = new Rectangle(point, size);
                        // The value label is added after the box is resized, so it is centred on
                        // the new geometry.
                        AddBarValues(fillSceneGraphEventArgs, box);
                        edge = edge + widthDifference;
                    }
                }
            }
        }

        /// <summary>
        /// Rounds to significant digits.
        /// </summary>
        /// <param name="number">The number.</param>
        /// <param name="digits">The digits.</param>
        /// <returns></returns>
        private static double RoundToSignificantDigits(double number, int digits)
        {
            // Zero returns at once because Log10(0) is negative infinity, which would make the
            // scale zero.
            if (number == 0)
            {
                return number;
            }

            // The scale is 10 to the power of (digit count above the decimal point), so
            // number/scale falls in [0.1, 1). For example, 1234.5 with 2 digits has Log10 of about
            // 3.09, floor 3 and scale 10000. 0.12345 rounds to 0.12, which gives 1200. Math.Round
            // throws when digits is below 0 or above 15.
            var scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(number))) + 1);
            return scale * Math.Round(number / scale, digits);
        }

        /// <summary>
        /// Adds the bar values.
        /// </summary>
        /// <param name="fillSceneGraphEventArgs">The fill scene graph event args.</param>
        /// <param name="bar">The bar.</param>
        private void AddBarValues(FillSceneGraphEventArgs fillSceneGraphEventArgs, Box bar)
        {
            // No label is added when the bar has no value or chart labels are turned off.
            if (bar.Value != null && mShowChartLabel)
            {
                // The cast expects the bar's value to be a boxed double.
                double value = (double)bar.Value;
                double useValue = RoundToSignificantDigits(value, mSignificantDigits);
                mLabelStyle.FontSizeBestFit = true;
                mLabelStyle.Font = mChartTextAppearance.ChartTextFont;
                Point textLocation;
                if (mShowVerticalBarValue)
                {
                    mLabelStyle.Orientation = TextOrientation.VerticalLeftFacing;
                    mLabelStyle.HorizontalAlign = StringAlignment.Near;
                    // For vertical text, the measured string width becomes the label's vertical
                    // extent. A positive bar's label therefore starts that far above the bar's
                    // top. For example, a top at y=200 and a 30 px wide text place the label at
                    // y=170. A negative bar's label goes 5 px below the bottom.
                    SizeF textSize = Platform.GetStringSizePixels(useValue.ToString(CultureInfo.InvariantCulture), mLabelStyle.Font);
                    //correcting the location as for bar graph textlocation is left to right.
                    textLocation = value >= 0 ? new Point(bar.rect.X + bar.rect.Width / 2, bar.rect.Top - (int)textSize.Width) : new Point(bar.rect.X + bar.rect.Width / 2, bar.rect.Bottom + 5);
                }
                else
                {
                    mLabelStyle.Orientation = TextOrientation.Horizontal;
                    mLabelStyle.HorizontalAlign = StringAlignment.Center;
                    // Horizontal labels are centred over the bar, 5 px above a positive bar's top
                    // or 5 px below a negative bar's bottom.
                    textLocation = value >= 0 ? new Point(bar.rect.X + bar.rect.Width / 2, bar.rect.Top - 5) : new Point(bar.rect.X + bar.rect.Width / 2, bar.rect.Bottom + 5);
                }

                Text barValue = new Text(textLocation, useValue.ToString(), mLabelStyle);
                fillSceneGraphEventArgs.SceneGraph.Add(barValue);
            }
        }

        /// <summary>
        /// Plots the error traces.
        /// </summary>
        /// <param name="fillSceneGraphEventArgs">The fill scene graph event args.</param>
        private void PlotErrorTraces(FillSceneGraphEventArgs fillSceneGraphEventArgs)
        {
            // Only bars from BarGraphNumericSeries can carry error values, so bars from other
            // series are ignored.
            var barsInChart = fillSceneGraphEventArgs.SceneGraph.OfType<Box>().Where(p => p.Row > -1 && p.Column > -1 && p.Series is BarGraphNumericSeries).ToList();

            // Without an axis grid there are no axes to scale against, so no error bars are drawn.
            if (fillSceneGraphEventArgs.Grid.Count < 1)
            {
                return;
            }

            var xAxis = fillSceneGraphEventArgs.Grid["X"] as IAdvanceAxis;
            var yAxis = fillSceneGraphEventArgs.Grid["Y"] as IAdvanceAxis;
            // The border rectangle from the base class supplies the plot height in pixels used for
            // the scale below.
            var borderBox = GetBorderBox(xAxis, yAxis).rect;

            foreach (var bar in barsInChart)
            {
                if (bar == null || bar.Series == null || bar.Value == null)
                {
                    continue;
                }

                var errorDataPoints = GetErrorDataPoints(bar);
                if (errorDataPoints == null || !errorDataPoints.Any())
                {
                    continue;
                }

                // Only the first matching error point is drawn for each bar.
                var errorPoint = errorDataPoints.First();
                // The Y span is RangeMax - RangeMin. For a range of -10..40 and a 200-pixel border
                // box, this gives 4 pixels per unit, so an error of 2.5 draws 10 pixels high.
                double yAxisScale = Chart.Axis.Y.RangeMax - Chart.Axis.Y.RangeMin;
                var pixelsPerUnit = borderBox.Height / yAxisScale;
                var value = bar.Value;
                bool isPositiveValue = (double)value >= 0;
                double height = errorPoint.ErrorValue * pixelsPerUnit;

                // A negative error is clamped to zero height, so the rectangle is never inverted.
                if (height < 0)
                {
                    height = 0;
                }

                // A positive bar's error rises from its top; a negative bar's error hangs below
                // its bottom.
                var errorRectangle = GetErrorRectangle(isPositiveValue, bar.rect, height);
                // The Rect uses doubles, so position and width are rounded up and height is
                // rounded to the nearest pixel. Width and height are at least 1, because a Bitmap
                // needs a positive size.
                var convRect = new Rectangle(
                    Convert.ToInt32(System.Math.Ceiling(errorRectangle.X)),
                    Convert.ToInt32(System.Math.Ceiling(errorRectangle.Y)),
                    System.Math.Max(Convert.ToInt32(System.Math.Ceiling(errorRectangle.Width)), 1),
                    System.Math.Max(Convert.ToInt32(System.Math.Round(errorRectangle.Height)), 1));

                // The symbol is drawn at the rectangle's exact pixel size and stretched to fit.
                // The invisible box is added just before the image.
                var image = new ChartImage(GetErrorSymbolImage(isPositiveValue, errorPoint.Color, convRect.Width, convRect.Height), convRect) { FitStyle = ImageFitStyle.Stretch };
                DrawErrorBarBoxForTooltip(fillSceneGraphEventArgs, convRect, errorPoint);
                fillSceneGraphEventArgs.SceneGraph.Add(image);
            }
        }

        /// <summary>
        /// Adds an invisible box across the middle half of the error bar's top, 2 px high. Its
        /// value is the data value plus the error, for example 12 + 1.5 = 13.5. Row and Column are
        /// set to -1, which keeps it out of the bar filters in UpdateSeriesSpaces and
        /// PlotErrorTraces.
        /// </summary>
        private void DrawErrorBarBoxForTooltip(FillSceneGraphEventArgs fillSceneGraphEventArgs, Rectangle convRect, BarGraphPoint barPlotInfo)
        {
            var box = new Box(new Rectangle(convRect.X + convRect.Width / 4, convRect.Top, convRect.Width / 2, 2));
            box.PE.Stroke = Color.Transparent;
            box.PE.Fill = Color.Transparent;
            box.Value = barPlotInfo.DataValue.Y + barPlotInfo.ErrorValue;
            box.Caps = PCaps.RoundAll;
            box.Chart = fillSceneGraphEventArgs.ChartCore.ChartType;
            box.Layer = fillSceneGraphEventArgs.ChartCore.GetChartLayer();
            box.Row = box.Column = -1;
            fillSceneGraphEventArgs.SceneGraph.Add(box);
        }

        /// <summary>
        /// Gets the error data points.
        /// </summary>
        /// <param name="bar">The bar.</param>
        /// <returns></returns>
        private IList<BarGraphPoint> GetErrorDataPoints(Box bar)
        {
            // Error points are matched to a bar by value and colour, not by index. A point
            // qualifies when its Y equals the bar's value, its error is nonzero and its colour
            // equals the bar's fill. Double.Epsilon is the smallest positive double, so these
            // comparisons amount to exact equality. Two points with the same Y and colour both
            // match, and the caller uses the first.
            BarGraphNumericSeries series = bar.Series as BarGraphNumericSeries;
            if (series == null)
            {
                return null;
            }

            var value = (double)bar.Value;
            return series.NumericData.Where(x => System.Math.Abs(x.DataValue.Y - value) < Double.Epsilon
                && System.Math.Abs(x.ErrorValue) > Double.Epsilon
                && Color.FromArgb(x.Color.A, x.Color.R, x.Color.G, x.Color.B) == bar.PE.Fill).ToList();
        }

        /// <summary>
        /// Returns a WPF Rect of the given height that either ends at the bar's top or begins at
        /// its bottom.
        /// </summary>
        private System.Windows.Rect GetErrorRectangle(bool isPositiveError, Rectangle barRectangle, double height)
        {
            if (isPositiveError)
            {
                return new System.Windows.Rect(barRectangle.X, barRectangle.Y - height, barRectangle.Width, height);
            }

            return new System.Windows.Rect(barRectangle.X, barRectangle.Bottom, barRectangle.Width, height);
        }

        /// <summary>
        /// imageSize is the bitmap width and symbolSize its height. The drawing is inset 1 px. A
        /// vertical line runs through the centre, and a cap spans the middle half of the width at
        /// the end away from the bar: the top for positive values and the bottom for negative ones.
        /// </summary>
        private Image GetErrorSymbolImage(bool isPositiveValue, System.Windows.Media.Color color, int imageSize, int symbolSize)
        {
            Color colorToUse = Color.FromArgb(color.A, color.R, color.G, color.B);
            Image errorSymbolImage = new Bitmap(imageSize, symbolSize);
            Graphics graph = Graphics.FromImage(errorSymbolImage);
            graph.SmoothingMode = SmoothingMode.AntiAlias;
            Pen p = new Pen(colorToUse, 1);
            int border = 1;
            int height = symbolSize - 2 * border;
            Rectangle rect = new Rectangle(border, border, imageSize - 2 * border, height);
            if (isPositiveValue)
            {
                graph.DrawLine(p, new Point(rect.Left + rect.Width / 4), new Point(rect.Left + rect.Width * 3 / 4));
            }
            else
            {
                graph.DrawLine(p, new Point(rect.X + rect.Width / 4, rect.Bottom), new Point(rect.X + rect.Width * 3 / 4, rect.Bottom));
            }

            graph.DrawLine(p, new Point(rect.Left + rect.Width / 2, rect.Top), new Point(rect.Left + rect.Width / 2, rect.Bottom));
            graph.Dispose();

            return errorSymbolImage;
        }

        /// <summary>
        /// Draws a 1 px outline, inset by 1 px, into a bitmap of the given size;
        /// ShowEditableAxisLabels stretches it around the hovered label.
        /// </summary>
        private Image GetEditableXAxisLabelBorder(System.Windows.Media.Color color, int width, int height)
        {
            Color colorToUse = Color.FromArgb(color.A, color.R, color.G, color.B);
            Image errorSymbolImage = new Bitmap(width, height);
            Graphics graph = Graphics.FromImage(errorSymbolImage);
            graph.SmoothingMode = SmoothingMode.AntiAlias;
            Pen p = new Pen(colorToUse, 1);
            int border = 1;
            int widthToUse = height - 2 * border;
            Rectangle rect = new Rectangle(border, border, width - 2 * border, widthToUse);
            graph.DrawLine(p, new Point(rect.Left, rect.Top), new Point(rect.Left, rect.Bottom));
            graph.DrawLine(p, new Point(rect.Left, rect.Top), new Point(rect.Right, rect.Top));
            graph.DrawLine(p, new Point(rect.Left, rect.Bottom), new Point(rect.Right, rect.Bottom));
            graph.DrawLine(p, new Point(rect.Right, rect.Bottom), new Point(rect.Right, rect.Top));
            graph.Dispose();

            return errorSymbolImage;
        }
        /// <summary>
        /// Notifies the graph fill scene graph.
        /// </summary>
        /// <param name="e">The <see cref="Infragistics.UltraChart.Shared.Events.FillSceneGraphEventArgs"/> instance containing the event data.</param>
        public override void NotifyGraphFillSceneGraph(FillSceneGraphEventArgs e)
        {
            // SceneGraph is stored first because DrawGraphBorder inserts into it. Borders are
            // cleared before re-spacing, so only the boxes present at that point lose their
            // stroke. Error traces read the bar rectangles after UpdateSeriesSpaces has resized
            // them.
            SceneGraph = e.SceneGraph;
            UpdateBarBorders(e);
            UpdateSeriesSpaces(e);
            PlotErrorTraces(e);
            if (DisplayGraphBorder)
            {
                DrawGraphBorder(e);
            }

            ShowEditableAxisLabels(e);
            UpdateInclinedLabelStyleOvelapping();
        }

        /// <summary>
        /// Shows the editable axis labels.
        /// </summary>
        /// <param name="e">The <see cref="Infragistics.UltraChart.Shared.Events.FillSceneGraphEventArgs"/> instance containing the event data.</param>
        private void ShowEditableAxisLabels(FillSceneGraphEventArgs e)
        {
            // An outline is drawn only when label editing is allowed and the mouse is over an x
            // label.
            if (IsXAxisLabelEditable() && mEditableXLabel != null)
            {
                var xLabelRectangle = mEditableXLabel.bounds;
                var stringSizePixels = Platform.GetStringSizePixels(mEditableXLabel.GetTextString(), mEditableXLabel.GetLabelStyle().Font);
                if (xLabelRectangle.Width < stringSizePixels.Width)
                {
                    // When the text is wider than the label, the height is multiplied by the line
                    // count the width suggests, capped at 2. For example, 90 px of text in a 40 px
                    // label gives ceil(2.25)=3, capped to 2, so the height is twice the text
                    // height.
                    var scaling = System.Math.Min(System.Math.Ceiling((double)(stringSizePixels.Width / xLabelRectangle.Width)), 2);
                    xLabelRectangle.Height = (int)System.Math.Ceiling(stringSizePixels.Height * scaling);
                }
                else
                {
                    xLabelRectangle.Height = (int)System.Math.Ceiling(stringSizePixels.Height);
                }

                // Bitmap creation needs a positive width and height.
                if (xLabelRectangle.Width > 0 && xLabelRectangle.Height > 0)
                {
                    var image = new ChartImage(GetEditableXAxisLabelBorder(System.Windows.Media.Colors.Gray, xLabelRectangle.Width, xLabelRectangle.Height), xLabelRectangle) { FitStyle = ImageFitStyle.Stretch };
                    e.SceneGraph.Add(image);
                }
            }
        }

        /// <summary>
        /// Notifies when the graph is clicked on using double-click left mouse button.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        public override void NotifyGraphMouseDoubleClick(MouseEventArgs e)
        {
            // Nothing happens before the first render or while the graph is zoomed.
            if (IsGraphControl && !IsGraphZoomed)
            {
                // A double-click on a label that cannot be edited falls through to the appearance
                // dialog, just like a click elsewhere.
                if (IsMouseClickedOnXAxisLabel(e))
                {
                    if (IsXAxisLabelEditable())
                    {
                        EditXAxisLabel(e);
                        return;
                    }
                }

                ShowGraphAppearanceDialog();
            }
        }

        /// <summary>
        /// Sets the axis y range.
        /// </summary>
        /// <param name="ymin">The ymin.</param>
        /// <param name="ymax">The ymax.</param>
        public override void SetAxisYRange(double ymin, double ymax)
        {
            // After the base sets the range, the autoscaled Y axis is lowered by one tick interval
            // when its minimum is positive, unless that would reach zero or below. For example, a
            // minimum of 20 with an interval of 10 becomes 10, while a minimum of 5 with an
            // interval of 10 stays 5.
            base.SetAxisYRange(ymin, ymax);
            if (GraphOptions.AutoscaleYAxis && Chart.Axis.Y.RangeMin > 0)
            {
                double min = Chart.Axis.Y.RangeMin;
                double interval = Chart.Axis.Y.TickmarkInterval;

                Chart.Axis.Y.RangeMin = min - interval <= 0 ? min : min - interval;
            }
        }

        /// <summary>
        /// Determines whether [is X axis label editable].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if [is X axis label editable]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsXAxisLabelEditable()
        {
            // Styles are compared by Name. Editing also needs custom labels enabled and the
            // edit-graph command enabled.
            return GraphOptions.EnableCustomXAxisLabels
                   && GraphOptions.SelectedAxisLabelStyle.Name == GraphOptions.EditableXAxisLabelStyle.Name
                   && SoftMaxPro.ApplicationController.ApplicationController.DocumentController.CommandController.IsEditGraphButtonEnabled;
        }

        /// <summary>
        /// Updates the bar borders.
        /// </summary>
        /// <param name="fillSceneGraphEventArgs">The fill scene graph event args.</param>
        private void UpdateBarBorders(FillSceneGraphEventArgs fillSceneGraphEventArgs)
        {
            // Every box in the scene graph at this point loses its stroke, not only the bars.
            IEnumerable<Box> boxes = fillSceneGraphEventArgs.SceneGraph.OfType<Box>();
            foreach (Box box in boxes)
            {
                box.PE.Stroke = Color.Transparent;
            }
        }

        /// <summary>
        /// Updates the inclined label style ovelapping.
        /// </summary>
        private void UpdateInclinedLabelStyleOvelapping()
        {
            // X labels are identified by their path. When chart width divided by label count,
            // using integer division, is under 15 px, all of them are hidden. For example, a width
            // of 600 with 50 labels gives 12, so the labels are hidden.
            var xAxisLabels = GetGraphPrimitives<Text>().Where(p => p.Path == "Border.Title.Grid.X").ToList();

            if (xAxisLabels.Any())
            {
                if (Chart.Width / xAxisLabels.Count() < 15)
                {
                    xAxisLabels.ForEach(axisLabel => axisLabel.Visible = false);
                }
            }
        }

        /// <summary>
        /// Gets the graph primitives.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        private IEnumerable<T> GetGraphPrimitives<T>() where T : Primitive
        {
            // Chart.Primitives reflects the last drawn frame, so the hit tests below use positions
            // from the last paint.
            return Chart.Primitives.OfType<T>();
        }

        /// <summary>
        /// Edits the X axis label.
        /// </summary>
        /// <param name="mouseEventArgs">The mouse event args.</param>
        private void EditXAxisLabel(MouseEventArgs mouseEventArgs)
        {
            // The clicked text may be any text primitive under the cursor. Bars are boxes with no
            // path that carry a data point.
            var primitive = GetGraphPrimitives<Text>().FirstOrDefault(p => p.bounds.Contains(mouseEventArgs.Location));
            var allBars = GetGraphPrimitives<Box>().Where(p => p.Path == null && p.DataPoint != null).ToList();
            if (primitive != null && !string.IsNullOrEmpty(primitive.GetTextString()))
            {
                var boundsOfEditableLabel = primitive.bounds;
                // Chooses the bar whose horizontal span contains the label's centre, from the bars
                // that overlap the label. Without such a bar no editor opens.
                var barsOverEditableLabel = allBars.Where(b => IsBarOnTopOfEditableText(b, boundsOfEditableLabel));
                var center = boundsOfEditableLabel.X + (boundsOfEditableLabel.Width / 2);
                var bar = barsOverEditableLabel.FirstOrDefault(b => center >= b.rect.Left && center <= b.rect.Right);

                if (bar != null)
                {
                    var selectedBarLabel = bar.Series != null ? bar.Series.Label : string.Empty;
                    // The editor is at least 30 px wide, so short labels still leave room to type.
                    var targetEditLabelWidth = boundsOfEditableLabel.Width < 30 ? 30 : boundsOfEditableLabel.Width;
                    mXLabelEditor = new TextBox
                                        {
                                            Location = boundsOfEditableLabel.Location,
                                            Size = new System.Drawing.Size(targetEditLabelWidth, boundsOfEditableLabel.Height),
                                            Text = selectedBarLabel,
                                            Tag = bar
                                        };

                    this.SubscribeXLabelEditorEvents(mXLabelEditor);
                    Chart.Controls.Add(mXLabelEditor);
                    mXLabelEditor.Focus();
                }
            }
        }

        /// <summary>
        /// Determines whether the bar is on the top of editable text.
        /// </summary>
        /// <param name="bar">The bar.</param>
        /// <param name="boundsOfEditableLabel">The bounds of editable label.</param>
        /// <returns></returns>
        private bool IsBarOnTopOfEditableText(Box bar, Rectangle boundsOfEditableLabel)
        {
            // Only horizontal overlap is tested, because the label's own top Y is used. A bar
            // overlaps when its right edge, left edge or centre falls inside the label.
            // Rectangle.Contains includes the left edge but not the right.
            return boundsOfEditableLabel.Contains(bar.rect.Right, boundsOfEditableLabel.Y) || boundsOfEditableLabel.Contains(bar.rect.Left, boundsOfEditableLabel.Y)
                || boundsOfEditableLabel.Contains(bar.rect.Left + bar.rect.Width / 2, boundsOfEditableLabel.Y);
        }

        /// <summary>
        /// Subscribes the XLabel editor events.
        /// </summary>
        /// <param name="xLabelEditor">The X label editor.</param>
        private void SubscribeXLabelEditorEvents(TextBox xLabelEditor)
        {
            // Leave and LostFocus share one handler. It unsubscribes on the first call, so the
            // second event does not commit again.
            xLabelEditor.KeyDown += xLabelEditor_KeyDown;
            xLabelEditor.Leave += this.xLabelEditor_Leave;
            xLabelEditor.LostFocus += this.xLabelEditor_Leave;
        }

        /// <summary>
        /// Handles the Leave event of the xLabelEditor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void xLabelEditor_Leave(object sender, EventArgs e)
        {
            // Commits the text, detaches the editor and re-renders so that the new alias shows.
            // The field is cleared even when the sender is not a TextBox.
            TextBox xEditor = sender as TextBox;
            if (xEditor != null)
            {
                UpdateXAxisSeriesLabel(xEditor);
                this.UnSubscribeXLabelEditorEvents(xEditor);
                Chart.Controls.Remove(xEditor);
            }

            mXLabelEditor = null;
            RenderGraph(GraphOptions);
        }

        /// <summary>
        /// Notifies the graph mouse down.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        public override void NotfyGraphMouseDown(MouseEventArgs e)
        {
            // A mouse-down anywhere on the chart commits an open edit before the base handling
            // runs.
            if (mXLabelEditor != null)
            {
                UpdateXAxisSeriesLabel(mXLabelEditor);
                this.UnSubscribeXLabelEditorEvents(mXLabelEditor);
                Chart.Controls.Remove(mXLabelEditor);
                mXLabelEditor = null;
                RenderGraph(GraphOptions);
            }

            base.NotfyGraphMouseDown(e);
        }

        /// <summary>
        /// Handles the KeyDown event of the xLabelEditor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event data.</param>
        private void xLabelEditor_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox xEditor = sender as TextBox;
            if (xEditor != null)
            {
                // Enter with non-empty text commits. Enter with empty text leaves the editor open.
                if (e.KeyCode == Keys.Return && !string.IsNullOrEmpty(((TextBox)sender).Text))
                {
                    UpdateXAxisSeriesLabel(xEditor);
                    this.UnSubscribeXLabelEditorEvents(xEditor);
                    Chart.Controls.Remove(xEditor);
                    mXLabelEditor = null;
                    RenderGraph(GraphOptions);
                }
            }

            // Escape removes the editor without committing or re-rendering. Unsubscribing before
            // removal keeps any Leave or LostFocus raised by the removal from reaching the commit
            // handler.
            if (e.KeyCode == Keys.Escape)
            {
                this.UnSubscribeXLabelEditorEvents(xEditor);
                Chart.Controls.Remove(xEditor);
                mXLabelEditor = null;
            }
        }

        /// <summary>
        /// Unsubscribes the XLabel editor events.
        /// </summary>
        /// <param name="xLabelEditor">The X label editor.</param>
        private void UnSubscribeXLabelEditorEvents(TextBox xLabelEditor)
        {
            xLabelEditor.KeyDown -= xLabelEditor_KeyDown;
            xLabelEditor.Leave -= this.xLabelEditor_Leave;
            xLabelEditor.LostFocus -= this.xLabelEditor_Leave;
        }

        /// <summary>
        /// Updates the X axis series label.
        /// </summary>
        /// <param name="editor">The editor.</param>
        private void UpdateXAxisSeriesLabel(TextBox editor)
        {
            // Text already used as a custom name for the selected axis type is rejected, so a
            // duplicate leaves the alias unchanged. Empty text is also ignored.
            var existingLabels = GraphOptions.CustomXAxisLabels
                .Where(x => x.CustomName == editor.Text && x.AxisType == GraphOptions.SelectedAxisType.Name);

            if (editor.Tag is Box && !string.IsNullOrEmpty(editor.Text) && !existingLabels.Any())
            {
                // Writes through the collection built by the last RenderGraph.
                mNumericSeriesCollection.UpdateCustomAliasNames(editor.Text, (Box)editor.Tag);
            }
        }

        /// <summary>
        /// Determines whether [is mouse clicked on X axis label] [the specified e].
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        /// <returns>
        /// 	<c>true</c> if [is mouse clicked on X axis label] [the specified e]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsMouseClickedOnXAxisLabel(MouseEventArgs e)
        {
            return GetXAxisLabelPrimitives(e).Any();
        }

        /// <summary>
        /// Initializes the specified chart.
        /// </summary>
        /// <param name="chart">The chart.</param>
        public override void Initialize(UltraChart chart)
        {
            // The border flag is set before base initialization runs.
            DisplayGraphBorder = true;
            base.Initialize(chart);
        }

        /// <summary>
        /// Notifies the graph mouse move.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        public override void NotifyGraphMouseMove(MouseEventArgs e)
        {
            // When labels overlap at the cursor, the last match is tracked. The chart is
            // invalidated so that the scene-graph pass can draw the outline.
            base.NotifyGraphMouseMove(e);
            if (IsMouseClickedOnXAxisLabel(e))
            {
                IEnumerable<Text> primitives = GetXAxisLabelPrimitives(e);
                mEditableXLabel = primitives.Last();
                Chart.InvalidateLayers();
            }
            else
            {
                mEditableXLabel = null;
            }
        }

        /// <summary>
        /// Gets the X axis label primitives.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        private IEnumerable<Text> GetXAxisLabelPrimitives(MouseEventArgs e)
        {
            // The same path string identifies x-axis labels in the border insertion and in the
            // label-hiding check.
            return GetGraphPrimitives<Text>().Where(primitive => primitive.Path == "Border.Title.Grid.X" && primitive.bounds.Contains(e.Location));
        }
    }
}
