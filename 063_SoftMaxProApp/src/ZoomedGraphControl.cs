/*
 * Wraps an UltraChart that fills the control and sends both the chart's events and the callers'
 * requests to one graph-type object, mSmpGraph, chosen by a factory. The factory is set up with
 * the chart once, and a scatter plot object stays current until SetGraphPlotControlVM picks the
 * graph type of a view model. Most public members forward straight to the current graph object.
 * The two display flags are also cached here so they can be applied again whenever that object is
 * replaced.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using DocumentModelWrapper;
using GALRARIX.PlateControl.WellControls.ViewModel;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.Win.UltraWinChart;
using SoftMaxPro.ViewController;

namespace SoftMaxProApp
{
    /// <summary>
    /// WinForms chart control of the graph sections and of the zoomed well window. It holds an
    /// UltraChart and hands the chart's work to the graph type (scatter plot or bar graph) of the
    /// graph it shows; the chart's scene, mouse and scaling events go to that graph type.
    /// </summary>
    public class ZoomedGraphControl : UserControl
    {
        /// <summary>
        /// Initialize must be called with the chart before GetSmpGraph is asked for a graph object,
        /// which is the order the constructor keeps.
        /// </summary>
        private readonly IGraphTypeFactory mGraphTypeFactory = new GraphTypeFactory();
        /// <summary>
        /// Current graph-type object; replaced only when SetGraphPlotControlVM receives a non-null
        /// view model.
        /// </summary>
        private ISmpGraph mSmpGraph;
        /// <summary>
        /// Cached so a newly chosen graph object gets the same setting; the getter returns this
        /// cache rather than the graph object's value.
        /// </summary>
        private bool mDisplayHighlightedSection;
        private bool mDisplayGraphBorder;

        public ZoomedGraphControl()
        {
            // Docking to fill makes the chart resize with the control, which raises the
            // SizeChanged event handled below.
            Chart = new UltraChart { Dock = DockStyle.Fill };
            Controls.Add(Chart);
            mGraphTypeFactory.Initialize(Chart);
            mSmpGraph = mGraphTypeFactory.GetSmpGraph(GraphType.ScatterPlot);

            // Each handler reads mSmpGraph when the event fires, so events reach whichever graph
            // object is current at that moment.
            Chart.FillSceneGraph += (sender, e) => mSmpGraph.NotifyGraphFillSceneGraph(e);
            Chart.ScrollScale += (sender, e) => mSmpGraph.NotifyGraphScaling(e);
            Chart.SizeChanged += (sender, e) => mSmpGraph.NotifyGraphSizeChanged(e);
            // Mouse down is also passed to the control's own OnMouseDown, so MouseDown subscribers
            // of this control are notified too.
            Chart.MouseDown += (sender, e) => { mSmpGraph.NotfyGraphMouseDown(e); OnMouseDown(e); };
            Chart.MouseUp += (sender, e) => mSmpGraph.NotifyGraphMouseUp(e);
            Chart.MouseMove += (sender, e) => mSmpGraph.NotifyGraphMouseMove(e);
            Chart.MouseDoubleClick += (sender, e) => mSmpGraph.NotifyGraphMouseDoubleClick(e);
        }

        public UltraChart Chart { get; private set; }

        /// <summary>
        /// Taken by callers while they change the series, so plotting and rendering do not overlap.
        /// </summary>
        public object LockObject { get; } = new object();

        public SeriesCollection Series
        {
            get { return Chart.Series; }
        }

        /// <summary>
        /// The chart as drawn now, at its current size; each read renders a new bitmap.
        /// </summary>
        public Image Image
        {
            get
            {
                // Bitmap rejects a zero width or height, so each side is clamped to at least 1: a
                // collapsed 0×0 chart gives a 1×1 bitmap.
                var bitmap = new Bitmap(Math.Max(Chart.Width, 1), Math.Max(Chart.Height, 1));
                Chart.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                // The caller owns the returned bitmap.
                return bitmap;
            }
        }

        public bool DisplayHighlightedSection
        {
            get { return mDisplayHighlightedSection; }
            // Stores the flag and applies it to the current graph object.
            set { mDisplayHighlightedSection = value; mSmpGraph.DisplayHighlightedSection = value; }
        }

        public bool DisplayGraphBorder
        {
            get { return mDisplayGraphBorder; }
            set { mDisplayGraphBorder = value; mSmpGraph.DisplayGraphBorder = value; }
        }

        /// <summary>
        /// Unlike the display flags, the highlight range is not cached here; it lives only in the
        /// current graph object.
        /// </summary>
        public double HighlightRangeXMin { get { return mSmpGraph.HighlightRangeXMin; } set { mSmpGraph.HighlightRangeXMin = value; } }

        public double HighlightRangeXMax { get { return mSmpGraph.HighlightRangeXMax; } set { mSmpGraph.HighlightRangeXMax = value; } }

        public double HighlightRangeYMin { get { return mSmpGraph.HighlightRangeYMin; } set { mSmpGraph.HighlightRangeYMin = value; } }

        public double HighlightRangeYMax { get { return mSmpGraph.HighlightRangeYMax; } set { mSmpGraph.HighlightRangeYMax = value; } }

        public bool IsGraphZoomed
        {
            get { return mSmpGraph.IsGraphZoomed; }
        }

        public bool IsScaleToData
        {
            get { return mSmpGraph.IsScaleToData; }
        }

        public void InitializeChart()
        {
            // No well selection is passed.
            InitializeChart(null);
        }

        public void InitializeChart(Collection<WellControlViewModel> selectedWells)
        {
            mSmpGraph.InitializeChart(selectedWells);
        }

        /// <summary>
        /// Switches to the graph type of the given graph and hands the graph to it; null detaches
        /// the current graph type from its graph.
        /// </summary>
        public void SetGraphPlotControlVM(IGraphPlotControlVM graphPlotControlVm)
        {
            // With null the current graph object is kept and only told to let go of its view
            // model.
            if (graphPlotControlVm != null)
            {
                mSmpGraph = mGraphTypeFactory.GetSmpGraph(graphPlotControlVm.GraphType);
                // The cached flags are applied again because the graph object may have just
                // changed.
                mSmpGraph.DisplayHighlightedSection = mDisplayHighlightedSection;
                mSmpGraph.DisplayGraphBorder = mDisplayGraphBorder;
            }
            // Runs for null too, which detaches the current graph object.
            mSmpGraph.SetGraphPlotControlVm(graphPlotControlVm);
        }

        public void SetGraphOptions(IGraphOptions options)
        {
            mSmpGraph.SetGraphOptions(options);
        }

        public void SetAxisLabels(string labelAxisX, string labelAxisY)
        {
            mSmpGraph.SetAxisLabels(labelAxisX, labelAxisY);
        }

        public void SetAxisXRange(double xmin, double xmax)
        {
            mSmpGraph.SetAxisXRange(xmin, xmax);
        }

        public void SetAxisYRange(double ymin, double ymax)
        {
            mSmpGraph.SetAxisYRange(ymin, ymax);
        }

        public void AddTrace(TraceVM traceVm)
        {
            mSmpGraph.AddTrace(traceVm);
        }

        public void PlotSeries(SmpXySeries series, IEnumerable<System.Windows.Point> addedPoints, string traceName, bool isTraceVisible)
        {
            mSmpGraph.PlotSeries(series, addedPoints, traceName, isTraceVisible);
        }

        public void UpdatePointInSeries(SmpXySeries series, int pointIndex, System.Windows.Point updatedPoint)
        {
            mSmpGraph.UpdatePointInSeries(series, pointIndex, updatedPoint);
        }

        public void ShowRawData()
        {
            mSmpGraph.ShowRawData();
        }

        public void ShowReducedData()
        {
            mSmpGraph.ShowReducedData();
        }

        public void ScaleToData(double minYValue, double maxYValue, double minXValue, double maxXValue)
        {
            mSmpGraph.ScaleToData(minYValue, maxYValue, minXValue, maxXValue);
        }

        public void ScaleToLimits(double minYValue, double maxYValue)
        {
            mSmpGraph.ScaleToLimits(minYValue, maxYValue);
        }

        public bool ShowZoomWellOptionsDialog()
        {
            // The control's window handle is passed to the dialog; reading Handle creates the
            // window handle if it does not exist yet.
            return mSmpGraph.ShowZoomWellOptionsDialog(Handle);
        }
    }
}
