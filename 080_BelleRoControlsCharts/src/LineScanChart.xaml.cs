/*
 * Shows a line scan table as line series, with the Distance column as X for every series and each
 * column from ordinal 5 onward as one Y series. Setting Data first finds the Distance ordinal,
 * then rebuilds the data set. That order matters because the rebuild reads the stored ordinal.
 * SeriesRenderColors drives the renderable series separately, one line per color, and the
 * collection is watched so in-place edits also rebuild. XAxisLabel is copied to the X axis title,
 * and the two range setters switch an axis between auto range and a fixed visible range.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Abt.Controls.SciChart;
using BelleRo.Utilities;


namespace BelleRo.Controls.Charts
{
    public partial class LineScanChart
    {
        /// <summary>
        /// The change callback refreshes the Distance ordinal and then rebuilds the chart data.
        /// </summary>
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register("Data", 
            typeof(DataTable), typeof(LineScanChart), new FrameworkPropertyMetadata(null,
            FrameworkPropertyMetadataOptions.AffectsRender,
            _HandleDataChanged));

        /// <summary>
        /// Both replacing the collection and editing it in place end in UpdateRenderSeries.
        /// </summary>
        public static readonly DependencyProperty SeriesRenderColorsProperty = DependencyProperty.Register("SeriesRenderColors", 
            typeof(ObservableCollection<Color>), typeof(LineScanChart), new FrameworkPropertyMetadata(null,
            FrameworkPropertyMetadataOptions.None,
            _HandleRenderColorsChanged));

        public static readonly DependencyProperty XAxisLabelProperty = DependencyProperty.Register("XAxisLabel",
            typeof(string), typeof(LineScanChart), new FrameworkPropertyMetadata(null,
            FrameworkPropertyMetadataOptions.None,
            _HandleXAxisLabelChanged));

        /// <summary>
        /// Columns 0 through 4 never become Y series; a table with 8 columns gives series from
        /// columns 5, 6 and 7, three in all.
        /// </summary>
        private const int _LineScanIntensityDataStartColumn = 5;
        /// <summary>
        /// Set only by _UpdateOrdinals. It stays 0 until a non-empty table arrives and keeps its
        /// old value when Data becomes empty.
        /// </summary>
        private int _distanceIndex;

        public DataTable Data
        {
            [DebuggerStepThrough] get { return (DataTable)GetValue(DataProperty); }
            [DebuggerStepThrough] set { SetValue(DataProperty, value); }
        }

        private static void _HandleRenderColorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LineScanChart userControl = d as LineScanChart;
            if (userControl != null)
            {
                // Add collection-altering behavior so in-place collection changes are detected.
                // Detach the changed handler if we already have a collection attached
                ObservableCollection<Color> oldColors = e.OldValue as ObservableCollection<Color>;
                if (oldColors != null)
                {
                    // Unhooking the old collection stops edits to a discarded list from still
                    // rebuilding this chart.
                    oldColors.CollectionChanged -= userControl._HandleCollectionColorChanged;
                }
                ObservableCollection<Color> newColors = e.NewValue as ObservableCollection<Color>;
                if (newColors != null)
                {
                    newColors.CollectionChanged += userControl._HandleCollectionColorChanged;
                }
                // Runs even when the new value is null, which leaves the chart with no renderable
                // series.
                userControl.UpdateRenderSeries();
            }
        }

        public string XAxisLabel
        {
            [DebuggerStepThrough] get { return (string)GetValue(XAxisLabelProperty); }
            [DebuggerStepThrough] set { SetValue(XAxisLabelProperty, value); }
        }        

        private static void _HandleXAxisLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LineScanChart nd = d as LineScanChart;
            if (nd == null) { return; }
            nd._ConfigureAxisTitle();
        }

        private void _ConfigureAxisTitle()
        {
            // Returns without effect while the SciChart element is unavailable, so a label set
            // then is not applied by this call.
            if (SciChart == null) { return; }
            SciChart.XAxis.AxisTitle = XAxisLabel;
        }

        private void _HandleCollectionColorChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateRenderSeries();
        }

        /// <summary>
        /// The number of line series follows the color count, not the data column count. Colors are
        /// added in collection order, then the chart is invalidated to redraw.
        /// </summary>
        public void UpdateRenderSeries()
        {
            if (SciChart.RenderableSeries.Count > 0)
            {
                SciChart.RenderableSeries.Clear();
            }

            if (SeriesRenderColors != null)
            {
                foreach (Color c in SeriesRenderColors)
                {
                    SciChart.RenderableSeries.Add(new FastLineRenderableSeries { SeriesColor = c });
                }
            }
            SciChart.InvalidateElement();
        }

        public LineScanChart()
        {
            InitializeComponent();
            ChartBase.InitializeChartLicense();
        }

        public void UpdateChartData()
        {
            // Remember if we had autoranging to restore it later
            bool autoRangeX = SciChart.XAxis.AutoRange;

            // Clear the series if they were non-empty
            if (SciChart.DataSet != null && SciChart.DataSet.Count > 0)
            {
                SciChart.ClearSeries();
                SciChart.Visibility = Visibility.Hidden;
            }

            // Null or row-less data returns here. The chart stays hidden if it held series before,
            // and is otherwise left as it was.
            if (Data == null || Data.Rows.Count < 1)
            {
                return;
            }

            SciChart.Visibility = Visibility.Visible;

            if (autoRangeX)
            {
                SciChart.XAxis.AutoRange = true;
            }

            // The new set is attached before any series are added, so the chart's data set never
            // refers to the old, cleared data.
            var dataSet = new DataSeriesSet<double, double>();
            SciChart.DataSet = dataSet;

            // The distance to the pixels would be the x axis.
            List<double> distanceList = Data.AsEnumerable().Select(r => r.Field<double>(_distanceIndex)).ToList();

            // Each column is a y axis.
            for (int i = _LineScanIntensityDataStartColumn; i < Data.Columns.Count; i++)
            {
                // Each series gets the same distance list as X values. Field<double> throws on
                // DBNull or on a column that is not double.
                IXyDataSeries<double, double> intensities = dataSet.AddSeries();
                // ToList runs the query at once, so the lambda reads i for the current pass only.
                List<double> pixelIntensities = Data.AsEnumerable().Select(r => r.Field<double>(i)).ToList(); 
                intensities.Append(distanceList, pixelIntensities);                
            }
            
            // Renderable series are rebuilt after the data so the line styling is laid over the
            // new set.
            UpdateRenderSeries();
        }

        /// <summary>
        /// When AutoScale is on, Minimum and Maximum are ignored. Otherwise a fixed range is
        /// applied only when Maximum is at least Minimum. For example, Minimum 10 and Maximum 5
        /// leave the axis unchanged, auto range included, while 5 and 5 are accepted.
        /// </summary>
        public void SetXAxisRange(RangeSuite xRange)
        {
            IAxis xAxis = SciChart.XAxis;
            if (xRange.AutoScale.GetValue())
            {
                xAxis.AutoRange = true;
                return;
            }

            var lowerBound = xRange.Minimum.GetValue();
            var upperBound = xRange.Maximum.GetValue();

            if (upperBound >= lowerBound)
            {
                xAxis.AutoRange = false;
                xAxis.VisibleRange = new DoubleRange(lowerBound, upperBound);
            }
        }

        /// <summary>
        /// Applies the same rules as SetXAxisRange to the Y axis.
        /// </summary>
        public void SetYAxisRange(RangeSuite yRange)
        {
            var yAxis = SciChart.YAxis;
            if (yRange.AutoScale.GetValue())
            {
                yAxis.AutoRange = true;
                return;
            }

            var lowerBound = yRange.Minimum.GetValue();
            var upperBound = yRange.Maximum.GetValue();

            if (upperBound >= lowerBound)
            {
                yAxis.AutoRange = false;
                yAxis.VisibleRange = new DoubleRange(lowerBound, upperBound);
            }
        }
        
        [SuppressMessage("Microsoft.Usage",
            "CA2227:CollectionPropertiesShouldBeReadOnly",
            Justification = "required for setting the property in XAML")]
        public ObservableCollection<Color> SeriesRenderColors
        {
            [DebuggerStepThrough]
            get { return (ObservableCollection<Color>)GetValue(SeriesRenderColorsProperty); }
            [DebuggerStepThrough]
            set { SetValue(SeriesRenderColorsProperty, value); }
        }

        private static void _HandleDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LineScanChart t = d as LineScanChart;
            if (t != null)
            {
                // Must run before UpdateChartData, which reads _distanceIndex when building the X
                // values.
                t._UpdateOrdinals();
                t.UpdateChartData();
            }
        }

        private void _UpdateOrdinals()
        {
            if (Data == null || Data.Rows.Count < 1)
            { return; }
            
            // If the table has no column named Distance, the indexer returns null and reading
            // Ordinal throws.
            _distanceIndex = Data.Columns["Distance"].Ordinal;
        }
    }
}
