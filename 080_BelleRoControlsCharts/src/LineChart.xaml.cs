/*
 * A SciChart line chart control for WPF turns a measurement DataTable into traces, one trace per
 * combination of z step, stage position step, channel step and object id, plotted over time step.
 * When data changes, UpdateChartData cancels any pending update under a lock. It then starts a
 * background task that resolves the five dimension columns, sorts and groups the rows, and builds
 * one XY series per group. A continuation on the calling synchronization context installs that
 * result, adds the rows, sets the range and selection, and rebuilds the rendering. Eight sets of
 * style dependency properties (line thickness and color, marker size, style and color) are reused
 * cyclically by trace index, and changing any of them rebuilds the renderable series.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Numerics;
using BelleRo.Measurement;

namespace BelleRo.Controls.Charts
{
    [CLSCompliant(false)]
    public partial class LineChart
    {
        #region Dependency Properties

        /// <summary>
        /// Line thickness for style slots 1 to 8; trace i uses slot i % 8 + 1. The default Normal
        /// becomes a 3 pixel stroke through _ThicknessToInt, and every change goes to
        /// _HandleLineStyleChanges.
        /// </summary>
        public static readonly DependencyProperty Line1ThicknessProperty = DependencyProperty.Register("Line1Thickness", typeof(LineThickness), typeof(LineChart), new FrameworkPropertyMetadata(LineThickness.Normal, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line2ThicknessProperty = DependencyProperty.Register("Line2Thickness", typeof(LineThickness), typeof(LineChart), new FrameworkPropertyMetadata(LineThickness.Normal, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line3ThicknessProperty = DependencyProperty.Register("Line3Thickness", typeof(LineThickness), typeof(LineChart), new FrameworkPropertyMetadata(LineThickness.Normal, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line4ThicknessProperty = DependencyProperty.Register("Line4Thickness", typeof(LineThickness), typeof(LineChart), new FrameworkPropertyMetadata(LineThickness.Normal, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line5ThicknessProperty = DependencyProperty.Register("Line5Thickness", typeof(LineThickness), typeof(LineChart), new FrameworkPropertyMetadata(LineThickness.Normal, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line6ThicknessProperty = DependencyProperty.Register("Line6Thickness", typeof(LineThickness), typeof(LineChart), new FrameworkPropertyMetadata(LineThickness.Normal, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line7ThicknessProperty = DependencyProperty.Register("Line7Thickness", typeof(LineThickness), typeof(LineChart), new FrameworkPropertyMetadata(LineThickness.Normal, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line8ThicknessProperty = DependencyProperty.Register("Line8Thickness", typeof(LineThickness), typeof(LineChart), new FrameworkPropertyMetadata(LineThickness.Normal, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));

        /// <summary>
        /// Line colors per slot, held as System.Drawing.Color and turned into a WPF color by
        /// ToMediaColor only when the line series are built in _CreateRenderableSeries.
        /// </summary>
        public static readonly DependencyProperty Line1DrawingColorProperty = DependencyProperty.Register("Line1DrawingColor", typeof(System.Drawing.Color), typeof(LineChart), new FrameworkPropertyMetadata(System.Drawing.Color.Black, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line2DrawingColorProperty = DependencyProperty.Register("Line2DrawingColor", typeof(System.Drawing.Color), typeof(LineChart), new FrameworkPropertyMetadata(System.Drawing.Color.Black, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line3DrawingColorProperty = DependencyProperty.Register("Line3DrawingColor", typeof(System.Drawing.Color), typeof(LineChart), new FrameworkPropertyMetadata(System.Drawing.Color.Black, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line4DrawingColorProperty = DependencyProperty.Register("Line4DrawingColor", typeof(System.Drawing.Color), typeof(LineChart), new FrameworkPropertyMetadata(System.Drawing.Color.Black, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line5DrawingColorProperty = DependencyProperty.Register("Line5DrawingColor", typeof(System.Drawing.Color), typeof(LineChart), new FrameworkPropertyMetadata(System.Drawing.Color.Black, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line6DrawingColorProperty = DependencyProperty.Register("Line6DrawingColor", typeof(System.Drawing.Color), typeof(LineChart), new FrameworkPropertyMetadata(System.Drawing.Color.Black, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line7DrawingColorProperty = DependencyProperty.Register("Line7DrawingColor", typeof(System.Drawing.Color), typeof(LineChart), new FrameworkPropertyMetadata(System.Drawing.Color.Black, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line8DrawingColorProperty = DependencyProperty.Register("Line8DrawingColor", typeof(System.Drawing.Color), typeof(LineChart), new FrameworkPropertyMetadata(System.Drawing.Color.Black, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));

        /// <summary>
        /// Marker sizes per slot, read by _GetMarkerParameters for the marker series that
        /// _CreateRenderableSeries adds after the line series.
        /// </summary>
        public static readonly DependencyProperty Line1MarkerSizeProperty = DependencyProperty.Register("Line1MarkerSize", typeof(MarkerSize), typeof(LineChart), new FrameworkPropertyMetadata(MarkerSize.Medium, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line2MarkerSizeProperty = DependencyProperty.Register("Line2MarkerSize", typeof(MarkerSize), typeof(LineChart), new FrameworkPropertyMetadata(MarkerSize.Medium, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line3MarkerSizeProperty = DependencyProperty.Register("Line3MarkerSize", typeof(MarkerSize), typeof(LineChart), new FrameworkPropertyMetadata(MarkerSize.Medium, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line4MarkerSizeProperty = DependencyProperty.Register("Line4MarkerSize", typeof(MarkerSize), typeof(LineChart), new FrameworkPropertyMetadata(MarkerSize.Medium, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line5MarkerSizeProperty = DependencyProperty.Register("Line5MarkerSize", typeof(MarkerSize), typeof(LineChart), new FrameworkPropertyMetadata(MarkerSize.Medium, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line6MarkerSizeProperty = DependencyProperty.Register("Line6MarkerSize", typeof(MarkerSize), typeof(LineChart), new FrameworkPropertyMetadata(MarkerSize.Medium, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line7MarkerSizeProperty = DependencyProperty.Register("Line7MarkerSize", typeof(MarkerSize), typeof(LineChart), new FrameworkPropertyMetadata(MarkerSize.Medium, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line8MarkerSizeProperty = DependencyProperty.Register("Line8MarkerSize", typeof(MarkerSize), typeof(LineChart), new FrameworkPropertyMetadata(MarkerSize.Medium, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));

        /// <summary>
        /// Marker shapes per slot, defaulting to Circle, passed unchanged to CreateRenderableSeries
        /// together with the marker size and color.
        /// </summary>
        public static readonly DependencyProperty Line1MarkerStyleProperty = DependencyProperty.Register("Line1MarkerStyle", typeof(MarkerStyle), typeof(LineChart), new FrameworkPropertyMetadata(MarkerStyle.Circle, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line2MarkerStyleProperty = DependencyProperty.Register("Line2MarkerStyle", typeof(MarkerStyle), typeof(LineChart), new FrameworkPropertyMetadata(MarkerStyle.Circle, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line3MarkerStyleProperty = DependencyProperty.Register("Line3MarkerStyle", typeof(MarkerStyle), typeof(LineChart), new FrameworkPropertyMetadata(MarkerStyle.Circle, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line4MarkerStyleProperty = DependencyProperty.Register("Line4MarkerStyle", typeof(MarkerStyle), typeof(LineChart), new FrameworkPropertyMetadata(MarkerStyle.Circle, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line5MarkerStyleProperty = DependencyProperty.Register("Line5MarkerStyle", typeof(MarkerStyle), typeof(LineChart), new FrameworkPropertyMetadata(MarkerStyle.Circle, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line6MarkerStyleProperty = DependencyProperty.Register("Line6MarkerStyle", typeof(MarkerStyle), typeof(LineChart), new FrameworkPropertyMetadata(MarkerStyle.Circle, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line7MarkerStyleProperty = DependencyProperty.Register("Line7MarkerStyle", typeof(MarkerStyle), typeof(LineChart), new FrameworkPropertyMetadata(MarkerStyle.Circle, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line8MarkerStyleProperty = DependencyProperty.Register("Line8MarkerStyle", typeof(MarkerStyle), typeof(LineChart), new FrameworkPropertyMetadata(MarkerStyle.Circle, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));

        /// <summary>
        /// Marker colors per slot, kept apart from the line colors so a trace's markers can differ
        /// from its line.
        /// </summary>
        public static readonly DependencyProperty Line1MarkerDrawingColorProperty = DependencyProperty.Register("Line1MarkerDrawingColor", typeof(System.Drawing.Color), typeof(LineChart), new FrameworkPropertyMetadata(System.Drawing.Color.Black, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line2MarkerDrawingColorProperty = DependencyProperty.Register("Line2MarkerDrawingColor", typeof(System.Drawing.Color), typeof(LineChart), new FrameworkPropertyMetadata(System.Drawing.Color.Black, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line3MarkerDrawingColorProperty = DependencyProperty.Register("Line3MarkerDrawingColor", typeof(System.Drawing.Color), typeof(LineChart), new FrameworkPropertyMetadata(System.Drawing.Color.Black, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line4MarkerDrawingColorProperty = DependencyProperty.Register("Line4MarkerDrawingColor", typeof(System.Drawing.Color), typeof(LineChart), new FrameworkPropertyMetadata(System.Drawing.Color.Black, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line5MarkerDrawingColorProperty = DependencyProperty.Register("Line5MarkerDrawingColor", typeof(System.Drawing.Color), typeof(LineChart), new FrameworkPropertyMetadata(System.Drawing.Color.Black, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line6MarkerDrawingColorProperty = DependencyProperty.Register("Line6MarkerDrawingColor", typeof(System.Drawing.Color), typeof(LineChart), new FrameworkPropertyMetadata(System.Drawing.Color.Black, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line7MarkerDrawingColorProperty = DependencyProperty.Register("Line7MarkerDrawingColor", typeof(System.Drawing.Color), typeof(LineChart), new FrameworkPropertyMetadata(System.Drawing.Color.Black, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));
        public static readonly DependencyProperty Line8MarkerDrawingColorProperty = DependencyProperty.Register("Line8MarkerDrawingColor", typeof(System.Drawing.Color), typeof(LineChart), new FrameworkPropertyMetadata(System.Drawing.Color.Black, FrameworkPropertyMetadataOptions.None, _HandleLineStyleChanges));

        #endregion

        #region Public Properties

        /// <summary>
        /// CLR wrappers over the dependency properties; setting one goes through SetValue, so the
        /// change callback and a rendering rebuild fire just as they would for a binding or style
        /// setter.
        /// </summary>
        public LineThickness Line1Thickness
        {
            get { return (LineThickness)GetValue(Line1ThicknessProperty); }
            set { SetValue(Line1ThicknessProperty, value); }
        }
        public LineThickness Line2Thickness
        {
            get { return (LineThickness)GetValue(Line2ThicknessProperty); }
            set { SetValue(Line2ThicknessProperty, value); }
        }
        public LineThickness Line3Thickness
        {
            get { return (LineThickness)GetValue(Line3ThicknessProperty); }
            set { SetValue(Line3ThicknessProperty, value); }
        }
        public LineThickness Line4Thickness
        {
            get { return (LineThickness)GetValue(Line4ThicknessProperty); }
            set { SetValue(Line4ThicknessProperty, value); }
        }
        public LineThickness Line5Thickness
        {
            get { return (LineThickness)GetValue(Line5ThicknessProperty); }
            set { SetValue(Line5ThicknessProperty, value); }
        }
        public LineThickness Line6Thickness
        {
            get { return (LineThickness)GetValue(Line6ThicknessProperty); }
            set { SetValue(Line6ThicknessProperty, value); }
        }
        public LineThickness Line7Thickness
        {
            get { return (LineThickness)GetValue(Line7ThicknessProperty); }
            set { SetValue(Line7ThicknessProperty, value); }
        }
        public LineThickness Line8Thickness
        {
            get { return (LineThickness)GetValue(Line8ThicknessProperty); }
            set { SetValue(Line8ThicknessProperty, value); }
        }
        /// <summary>
        /// Line colors set here reach the chart only after the next UpdateChartRendering, which the
        /// property callback triggers once the chart exists.
        /// </summary>
        public System.Drawing.Color Line1DrawingColor
        {
            get { return (System.Drawing.Color)GetValue(Line1DrawingColorProperty); }
            set { SetValue(Line1DrawingColorProperty, value); }
        }
        public System.Drawing.Color Line2DrawingColor
        {
            get { return (System.Drawing.Color)GetValue(Line2DrawingColorProperty); }
            set { SetValue(Line2DrawingColorProperty, value); }
        }
        public System.Drawing.Color Line3DrawingColor
        {
            get { return (System.Drawing.Color)GetValue(Line3DrawingColorProperty); }
            set { SetValue(Line3DrawingColorProperty, value); }
        }
        public System.Drawing.Color Line4DrawingColor
        {
            get { return (System.Drawing.Color)GetValue(Line4DrawingColorProperty); }
            set { SetValue(Line4DrawingColorProperty, value); }
        }
        public System.Drawing.Color Line5DrawingColor
        {
            get { return (System.Drawing.Color)GetValue(Line5DrawingColorProperty); }
            set { SetValue(Line5DrawingColorProperty, value); }
        }
        public System.Drawing.Color Line6DrawingColor
        {
            get { return (System.Drawing.Color)GetValue(Line6DrawingColorProperty); }
            set { SetValue(Line6DrawingColorProperty, value); }
        }
        public System.Drawing.Color Line7DrawingColor
        {
            get { return (System.Drawing.Color)GetValue(Line7DrawingColorProperty); }
            set { SetValue(Line7DrawingColorProperty, value); }
        }
        public System.Drawing.Color Line8DrawingColor
        {
            get { return (System.Drawing.Color)GetValue(Line8DrawingColorProperty); }
            set { SetValue(Line8DrawingColorProperty, value); }
        }

        /// <summary>
        /// Marker size wrappers; the enum value is handed to CreateRenderableSeries, which does the
        /// conversion to pixels.
        /// </summary>
        public MarkerSize Line1MarkerSize
        {
            get { return (MarkerSize)GetValue(Line1MarkerSizeProperty); }
            set { SetValue(Line1MarkerSizeProperty, value); }
        }
        public MarkerSize Line2MarkerSize
        {
            get { return (MarkerSize)GetValue(Line2MarkerSizeProperty); }
            set { SetValue(Line2MarkerSizeProperty, value); }
        }
        public MarkerSize Line3MarkerSize
        {
            get { return (MarkerSize)GetValue(Line3MarkerSizeProperty); }
            set { SetValue(Line3MarkerSizeProperty, value); }
        }
        public MarkerSize Line4MarkerSize
        {
            get { return (MarkerSize)GetValue(Line4MarkerSizeProperty); }
            set { SetValue(Line4MarkerSizeProperty, value); }
        }
        public MarkerSize Line5MarkerSize
        {
            get { return (MarkerSize)GetValue(Line5MarkerSizeProperty); }
            set { SetValue(Line5MarkerSizeProperty, value); }
        }
        public MarkerSize Line6MarkerSize
        {
            get { return (MarkerSize)GetValue(Line6MarkerSizeProperty); }
            set { SetValue(Line6MarkerSizeProperty, value); }
        }
        public MarkerSize Line7MarkerSize
        {
            get { return (MarkerSize)GetValue(Line7MarkerSizeProperty); }
            set { SetValue(Line7MarkerSizeProperty, value); }
        }
        public MarkerSize Line8MarkerSize
        {
            get { return (MarkerSize)GetValue(Line8MarkerSizeProperty); }
            set { SetValue(Line8MarkerSizeProperty, value); }
        }

        /// <summary>
        /// Marker style wrappers, read only when the renderable series are rebuilt.
        /// </summary>
        public MarkerStyle Line1MarkerStyle
        {
            get { return (MarkerStyle)GetValue(Line1MarkerStyleProperty); }
            set { SetValue(Line1MarkerStyleProperty, value); }
        }
        public MarkerStyle Line2MarkerStyle
        {
            get { return (MarkerStyle)GetValue(Line2MarkerStyleProperty); }
            set { SetValue(Line2MarkerStyleProperty, value); }
        }
        public MarkerStyle Line3MarkerStyle
        {
            get { return (MarkerStyle)GetValue(Line3MarkerStyleProperty); }
            set { SetValue(Line3MarkerStyleProperty, value); }
        }
        public MarkerStyle Line4MarkerStyle
        {
            get { return (MarkerStyle)GetValue(Line4MarkerStyleProperty); }
            set { SetValue(Line4MarkerStyleProperty, value); }
        }
        public MarkerStyle Line5MarkerStyle
        {
            get { return (MarkerStyle)GetValue(Line5MarkerStyleProperty); }
            set { SetValue(Line5MarkerStyleProperty, value); }
        }
        public MarkerStyle Line6MarkerStyle
        {
            get { return (MarkerStyle)GetValue(Line6MarkerStyleProperty); }
            set { SetValue(Line6MarkerStyleProperty, value); }
        }
        public MarkerStyle Line7MarkerStyle
        {
            get { return (MarkerStyle)GetValue(Line7MarkerStyleProperty); }
            set { SetValue(Line7MarkerStyleProperty, value); }
        }
        public MarkerStyle Line8MarkerStyle
        {
            get { return (MarkerStyle)GetValue(Line8MarkerStyleProperty); }
            set { SetValue(Line8MarkerStyleProperty, value); }
        }
        /// <summary>
        /// Marker color wrappers; like the line colors they are System.Drawing colors and are
        /// converted during rendering.
        /// </summary>
        public System.Drawing.Color Line1MarkerDrawingColor
        {
            get { return (System.Drawing.Color)GetValue(Line1MarkerDrawingColorProperty); }
            set { SetValue(Line1MarkerDrawingColorProperty, value); }
        }
        public System.Drawing.Color Line2MarkerDrawingColor
        {
            get { return (System.Drawing.Color)GetValue(Line2MarkerDrawingColorProperty); }
            set { SetValue(Line2MarkerDrawingColorProperty, value); }
        }
        public System.Drawing.Color Line3MarkerDrawingColor
        {
            get { return (System.Drawing.Color)GetValue(Line3MarkerDrawingColorProperty); }
            set { SetValue(Line3MarkerDrawingColorProperty, value); }
        }
        public System.Drawing.Color Line4MarkerDrawingColor
        {
            get { return (System.Drawing.Color)GetValue(Line4MarkerDrawingColorProperty); }
            set { SetValue(Line4MarkerDrawingColorProperty, value); }
        }
        public System.Drawing.Color Line5MarkerDrawingColor
        {
            get { return (System.Drawing.Color)GetValue(Line5MarkerDrawingColorProperty); }
            set { SetValue(Line5MarkerDrawingColorProperty, value); }
        }
        public System.Drawing.Color Line6MarkerDrawingColor
        {
            get { return (System.Drawing.Color)GetValue(Line6MarkerDrawingColorProperty); }
            set { SetValue(Line6MarkerDrawingColorProperty, value); }
        }
        public System.Drawing.Color Line7MarkerDrawingColor
        {
            get { return (System.Drawing.Color)GetValue(Line7MarkerDrawingColorProperty); }
            set { SetValue(Line7MarkerDrawingColorProperty, value); }
        }
        public System.Drawing.Color Line8MarkerDrawingColor
        {
            get { return (System.Drawing.Color)GetValue(Line8MarkerDrawingColorProperty); }
            set { SetValue(Line8MarkerDrawingColorProperty, value); }
        }
        #endregion

        #region Member Variables
        /// <summary>
        /// Built by _CreateRenderableSeries with N line series, then N marker series, then one
        /// highlight series, 2N+1 in all for N row groups, and assigned whole to
        /// Chart.RenderableSeries.
        /// </summary>
        private ObservableCollection<IRenderableSeries> _renderableSeries;

        /// <summary>
        /// Column positions of the five dimension columns in the current table; -1 means not
        /// resolved. _CreateDataTask sets them on the worker thread, and
        /// _CreateCollectionGroupingByDimension reads them on that same thread right after.
        /// </summary>
        private int _channelStepIndex = -1;
        private int _objectIDIndex = -1;
        private int _stageStepIndex = -1;
        private int _timeStepIndex = -1;
        private int _zStepIndex = -1;

        /// <summary>
        /// Holds the token source of each update that may still be running, so the next
        /// UpdateChartData can cancel them all; a concurrent bag because it is drained and refilled
        /// by successive calls.
        /// </summary>
        private readonly ConcurrentBag<CancellationTokenSource> _dataUpdateTokenSources = new ConcurrentBag<CancellationTokenSource>();
        /// <summary>
        /// Makes the cancel-old, register-new, start-task sequence in UpdateChartData atomic, so
        /// two overlapping calls cannot both leave a task uncancelled.
        /// </summary>
        private readonly Object _taskStartLock = new Object();
        #endregion

        #region Constructors

        /// <summary>
        /// InitializeComponent must run first because it creates the XAML element _lineChart that
        /// CommonChartInitialization is given.
        /// </summary>
        public LineChart()
        {
            InitializeComponent();
            CommonChartInitialization(_lineChart);
        }

        #endregion

        #region public Overrides
        /// <summary>
        /// Any data change triggers a full asynchronous rebuild of the traces.
        /// </summary>
        protected override void OnDataChanged()
        {
            UpdateChartData();
        }
		#endregion

        #region Private Methods
        /// <summary>
        /// Static change callback shared by all style properties. It does nothing while Chart is
        /// null, so values set before the chart exists are only read at the first later rendering.
        /// </summary>
        private static void _HandleLineStyleChanges(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var chartView = sender as LineChart;
            if (chartView != null && chartView.Chart != null)
                chartView.UpdateChartRendering();
        }

        /// <summary>
        /// Maps a zero-based trace index to a style slot: count % 8 + 1 gives 1 to 8, so trace 10
        /// gets 10 % 8 + 1 = 3 (Line3), and trace 8 wraps back to slot 1. The default branch is
        /// reached only for a negative count, because in C# -1 % 8 is -1, giving 0, which yields
        /// Normal and Gray.
        /// </summary>
        private void _GetLineParameters(int count, out LineThickness thickness, out System.Drawing.Color color)
        {
            switch (count % 8 + 1)
            {
                case 1 :
                    thickness = Line1Thickness;
                    color = Line1DrawingColor;
                    break;
                case 2:
                    thickness = Line2Thickness;
                    color = Line2DrawingColor;
                    break;
                case 3:
                    thickness = Line3Thickness;
                    color = Line3DrawingColor;
                    break;
                case 4:
                    thickness = Line4Thickness;
                    color = Line4DrawingColor;
                    break;
                case 5:
                    thickness = Line5Thickness;
                    color = Line5DrawingColor;
                    break;
                case 6:
                    thickness = Line6Thickness;
                    color = Line6DrawingColor;
                    break;
                case 7:
                    thickness = Line7Thickness;
                    color = Line7DrawingColor;
                    break;
                case 8:
                    thickness = Line8Thickness;
                    color = Line8DrawingColor;
                    break;
                default:
                    thickness = LineThickness.Normal;
                    color = System.Drawing.Color.Gray;
                    break;
            }
        }


        /// <summary>
        /// Converts the enum to a stroke width in pixels: Thin 1, Normal 3, Thick 6; any other
        /// value falls through to 3.
        /// </summary>
        private int _ThicknessToInt(LineThickness thickness)
        {
            switch (thickness)
            {
                case LineThickness.Thin:
                    return 1;
                case LineThickness.Thick:
                    return 6;
                case LineThickness.Normal:
                default:
                    return 3;
            }
        }
        /// <summary>
        /// Same cyclic slot mapping as _GetLineParameters, but for marker size, shape and color;
        /// index 9 gives 9 % 8 + 1 = 2 and reads the Line2 marker properties.
        /// </summary>
        private void _GetMarkerParameters(int count, out MarkerSize size, out MarkerStyle style, out System.Drawing.Color color)
        {
            switch (count % 8 + 1)
            {
                case 1:
                    size = Line1MarkerSize;
                    style = Line1MarkerStyle;
                    color = Line1MarkerDrawingColor;
                    break;
                case 2:
                    size = Line2MarkerSize;
                    style = Line2MarkerStyle;
                    color = Line2MarkerDrawingColor;
                    break;
                case 3:
                    size = Line3MarkerSize;
                    style = Line3MarkerStyle;
                    color = Line3MarkerDrawingColor;
                    break;
                case 4:
                    size = Line4MarkerSize;
                    style = Line4MarkerStyle;
                    color = Line4MarkerDrawingColor;
                    break;
                case 5:
                    size = Line5MarkerSize;
                    style = Line5MarkerStyle;
                    color = Line5MarkerDrawingColor;
                    break;
                case 6:
                    size = Line6MarkerSize;
                    style = Line6MarkerStyle;
                    color = Line6MarkerDrawingColor;
                    break;
                case 7:
                    size = Line7MarkerSize;
                    style = Line7MarkerStyle;
                    color = Line7MarkerDrawingColor;
                    break;
                case 8:
                    size = Line8MarkerSize;
                    style = Line8MarkerStyle;
                    color = Line8MarkerDrawingColor;
                    break;
                default:
                    size = MarkerSize.Medium;
                    style = MarkerStyle.Circle;
                    color = System.Drawing.Color.Gray;
                    break;
            }
        }
        /// <summary>
        /// Runs under _taskStartLock. It must be called on a thread that has a synchronization
        /// context, such as the UI thread, because the continuation is scheduled with
        /// TaskScheduler.FromCurrentSynchronizationContext and so updates the chart on that thread.
        /// </summary>
        protected override void UpdateChartData()
        {
			lock (_taskStartLock)
			{
				// If the base check on the current Data fails, nothing is cancelled or started,
				// and any earlier pending update keeps running.
				if (!ResetColumnIndexes(Data, true))
					return;
					
				// Every previously registered source is taken out and cancelled. Their tasks keep
				// running until they check the token, and then return null or stop partway.
				CancellationTokenSource cts;
				//cancel any old tasks
				while(_dataUpdateTokenSources.TryTake(out cts))
					cts.Cancel();
				
				// The new source is registered before the task starts, so a call that arrives
				// while this task runs will find and cancel it.
				var newTokenSource = new CancellationTokenSource();
                _dataUpdateTokenSources.Add(newTokenSource);
                // The table and token travel as one Tuple state object, which _CreateDataTask
                // unpacks. The continuation captures this call's own token, so a result superseded
                // after the task finished is still cut short in _UpdateUi.
                Task.Factory.StartNew(_CreateDataTask, Tuple.Create(Data, newTokenSource.Token))
                    .ContinueWith(o => _UpdateUi(newTokenSource.Token, o.Result), TaskScheduler.FromCurrentSynchronizationContext());
			}
		}

        /// <summary>
        /// Runs on a thread pool thread. It returns null when the state is not the expected tuple,
        /// the table is null or has no rows, a dimension column is missing, or cancellation is seen
        /// between groups; _UpdateUi ignores a null result.
        /// </summary>
        private Tuple<IList<IEnumerable<DataRow>>, List<IXyDataSeries<double, double>>> _CreateDataTask(object data)
        {
			var datatableAndTokenSource = data as Tuple<DataTable, CancellationToken>;
            if (datatableAndTokenSource == null || datatableAndTokenSource.Item1 == null ||
                datatableAndTokenSource.Item1.Rows.Count < 1)
                return null;
            var table = datatableAndTokenSource.Item1;
            var cancellationToken = datatableAndTokenSource.Item2;
			
			// Columns are looked up by name on each run, so tables with different column orders
			// work; IndexOf returns -1 for a missing name.
			_timeStepIndex = table.Columns.IndexOf(DbConstants.TimeStep.Name);
            _zStepIndex = table.Columns.IndexOf(DbConstants.ZStep.Name);
            _stageStepIndex = table.Columns.IndexOf(DbConstants.StagePositionStep.Name);
            _objectIDIndex = table.Columns.IndexOf(DbConstants.ObjectId.Name);
            _channelStepIndex = table.Columns.IndexOf(DbConstants.ChannelStep.Name);

            // All five columns are required for grouping. If any one is missing, all indexes are
            // reset to -1 together so no partial mapping survives.
            if (_timeStepIndex < 0 || _zStepIndex < 0 || _stageStepIndex < 0 || _objectIDIndex < 0 || _channelStepIndex < 0)
            {
                _timeStepIndex = _zStepIndex = _stageStepIndex = _objectIDIndex = _channelStepIndex = -1;
                return null;
            }

            // The groups come back sorted so that each one is a single trace with its rows in time
            // order.
            var dataSeriesCollection = _CreateCollectionGroupingByDimension(table);
            var xyDataSeriesCollection = new List<IXyDataSeries<double, double>>();

            // Starts at 1 and advances for every group, including one whose series has no points.
            // Names therefore follow group position: if group 2 gives an empty series, the list
            // holds "Trace 1" and "Trace 3".
            var count = 1;
            foreach (var rowGroup in dataSeriesCollection)
            {
                // Checked before each group so a superseded update stops early instead of building
                // every series.
                if (cancellationToken.IsCancellationRequested)
                    return null;
                var rowArray = rowGroup.ToArray();
                if (rowArray.Any())
                {
                    var xyDataSeries = CreateXySeriesFromRows(rowArray);
                    xyDataSeries.SeriesName = string.Format(CultureInfo.InvariantCulture, "Trace {0}", count);
                    // Series with no points are left out, so this list can be shorter than the
                    // group list returned beside it.
                    if (xyDataSeries.Count > 0)
                        xyDataSeriesCollection.Add(xyDataSeries);
                }
                count++;
            }

            // Both the row groups and the built series are returned, because _UpdateUi hands both
            // to SetData and then adds the rows group by group.
            return Tuple.Create(dataSeriesCollection, xyDataSeriesCollection);
        }

        /// <summary>
        /// Runs on the synchronization context captured in UpdateChartData. A null or incomplete
        /// result leaves the chart untouched, which covers a cancelled, empty or column-less
        /// update.
        /// </summary>
        private void _UpdateUi(CancellationToken cancellationToken, Tuple<IList<IEnumerable<DataRow>>, List<IXyDataSeries<double, double>>> dataObject)
        {
            if (dataObject == null || dataObject.Item1 == null || dataObject.Item2 == null)
                return;
            // The existing chart data is cleared before anything new is set; if the base reset
            // refuses, the new result is dropped.
            if (!ResetChartData(true))
                return;

            var dataSeriesCollection = dataObject.Item1;
            var xyDataSeriesCollection = dataObject.Item2;
            SetData(dataSeriesCollection, xyDataSeriesCollection);
            // Cancellation is checked between groups. A newer update stops this one partway and
            // skips the range, selection and rendering steps below, leaving those to the newer
            // run.
            foreach (var rowGroup in dataSeriesCollection)
            {
                if (cancellationToken.IsCancellationRequested)
                    return;
                AddRowsToSeries(rowGroup);
            }

            // The order matters: the data range is computed only after all rows are added, and the
            // selection and renderable series are then rebuilt over the finished data.
            InitializeDataRange();
            UpdateChartDataSelection();
            UpdateChartRendering();
        }

        /// <summary>
        /// Sorts all rows by z step, stage step, channel step, object id, then time step, each
        /// converted to double with the invariant culture. Consecutive rows sharing the four
        /// non-time keys then form one group. For example, rows (z0,s0,c0,obj1,t0),
        /// (z0,s0,c0,obj1,t1) and (z0,s0,c0,obj2,t0) give two groups: obj1 with t0 and t1, and obj2
        /// with t0.
        /// </summary>
        private IList<IEnumerable<DataRow>> _CreateCollectionGroupingByDimension(DataTable table)
        {
            var culture = CultureInfo.InvariantCulture;
            var rows = table.AsEnumerable()
                .OrderBy(r => Convert.ToDouble(r[_zStepIndex], culture))
                .ThenBy(r => Convert.ToDouble(r[_stageStepIndex], culture))
                .ThenBy(r => Convert.ToDouble(r[_channelStepIndex], culture))
                .ThenBy(r => Convert.ToDouble(r[_objectIDIndex], culture))
                .ThenBy(r => Convert.ToDouble(r[_timeStepIndex], culture))
                .ToArray();

            IList<DataRow> curRowList = null;

            //Create Collection of Rows, each grouping representing a trace on the chart
            var dataSeriesCollection = new List<IEnumerable<DataRow>>();

            // Starting at -1 makes the first row open a new group unless all four of its keys are
            // also -1. In that case curRowList stays null and the method returns null.
            var curObjectId = -1;
            var curZIndex = -1;
            var curStageIndex = -1;
            var curChannelIndex = -1;

            foreach (var row in rows)
            {
                // Keys are compared as Int32 values, while the sort above uses double values.
                var objectId = Convert.ToInt32(row[_objectIDIndex], culture);
                var zIndex = Convert.ToInt32(row[_zStepIndex], culture);
                var stageIndex = Convert.ToInt32(row[_stageStepIndex], culture);
                var channelIndex = Convert.ToInt32(row[_channelStepIndex], culture);


                // A change in any one of the four keys ends the current group; time step never
                // splits a group, it only orders rows inside one.
                if (objectId != curObjectId ||
                    zIndex != curZIndex ||
                    stageIndex != curStageIndex ||
                    channelIndex != curChannelIndex)
                {
                    // The group being closed is stored only when one exists, which skips the null
                    // before the first row.
                    if (curRowList != null) dataSeriesCollection.Add(curRowList);
                    curRowList = new List<DataRow>();
                }
                if (curRowList == null)
                    return null;
                curRowList.Add(row);

                curObjectId = objectId;
                curZIndex = zIndex;
                curStageIndex = stageIndex;
                curChannelIndex = channelIndex;
            }
            // The last group has no following key change to close it, so it is added here. For a
            // table with no rows this would add null, which _CreateDataTask avoids by returning
            // early on empty tables.
            dataSeriesCollection.Add(curRowList);
            return dataSeriesCollection;
        }
        /// <summary>
        /// Rebuilds the points from the row selection state: it drops surplus data sets, adds
        /// unselected rows per group, and then adds all selected rows across groups in a single
        /// call.
        /// </summary>
        protected override void UpdateChartDataSelection()
        {
            // It returns without changes when there is no data or the first group is null.
            if (DataSeriesCollection == null || DataSeriesCollection.FirstOrDefault() == null) return;

            // Repeatedly removing at index Count trims from the end until the data set count
            // matches the group count: with 5 data sets and 3 groups, index 3 is removed twice.
            while (Chart.DataSet.Count > DataSeriesCollection.Count)
                Chart.DataSet.RemoveAt(DataSeriesCollection.Count);
            // Update the non-Selected rows
            foreach (var rowsCollection in DataSeriesCollection.Select(
                d => d.Where(r => !Convert.ToBoolean(r[IsSelectedColumnIndex], CultureInfo.InvariantCulture))))
                AddRowsToSeries(rowsCollection);
            // update the Selected rows
            var selectedRows = DataSeriesCollection.SelectMany(g => g).Where(r => Convert.ToBoolean(r[IsSelectedColumnIndex], CultureInfo.InvariantCulture)).Select(r => r);
            // Selected rows from every group are gathered and added after all unselected rows.
            // Each row's IsSelected cell is converted to bool with the invariant culture.
            AddRowsToSeries(selectedRows);
            
            // Forces a redraw so the rebuilt points appear without waiting for another layout
            // pass.
            Chart.InvalidateElement();
        }

        /// <summary>
        /// Builds a fresh collection every call, in a fixed order: N line series, N marker series,
        /// then the highlight series. For N = 3 groups, indexes 0 to 2 are lines, 3 to 5 are
        /// markers and 6 is the highlight.
        /// </summary>
        private void _CreateRenderableSeries(ICollection<IEnumerable<DataRow>> dataSeriesCollection)
        {
            _renderableSeries = new ObservableCollection<IRenderableSeries>();
            for (var count = 0; count < dataSeriesCollection.Count; count++)
            {
                LineThickness thickness;
                System.Drawing.Color color;
                _GetLineParameters(count, out thickness, out color);

                // ResamplingMode.None makes SciChart draw every point instead of a reduced subset,
                // keeping short traces exact.
                var fastLineSeries = new FastLineRenderableSeries
                    {
                        SeriesColor = ToMediaColor(color),
                        StrokeThickness = _ThicknessToInt(thickness),
                        ResamplingMode = ResamplingMode.None
                    };
                _renderableSeries.Add(fastLineSeries);
            }
            // The second pass uses the same index to slot mapping, so the line and marker series
            // for trace i read the same slot number.
            for (var count = 0; count < dataSeriesCollection.Count; count++)
            {
                MarkerSize size;
                MarkerStyle style;
                System.Drawing.Color color;
                _GetMarkerParameters(count, out size, out style, out color);
                _renderableSeries.Add(CreateRenderableSeries(style, color, size));
            }
            // Add the series for highlighted points
            _renderableSeries.Add(CreateRenderableSeries(HighlightMarkerStyle, HighlightMarkerColor, HighlightMarkerSize));
        }

        /// <summary>
        /// Does nothing until the chart is loaded, so style changes made earlier take effect at the
        /// first rendering after loading.
        /// </summary>
        protected override void UpdateChartRendering()
        {
            if (!IsChartLoaded)
                return;
            // Existing series are cleared before the data check, so with no data the chart is left
            // with no series at all.
            Chart.RenderableSeries.Clear();
            if (DataSeriesCollection == null)
                return;
            // Every call rebuilds all 2N+1 series, which is why changing a single style property
            // costs a full rebuild.
            _CreateRenderableSeries(DataSeriesCollection);

            // The new collection replaces the old one instead of being merged, then the chart is
            // invalidated to redraw.
            Chart.RenderableSeries = _renderableSeries;
            Chart.InvalidateElement();
        }
        #endregion
    }
}
