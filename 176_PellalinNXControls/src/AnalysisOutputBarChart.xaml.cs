using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media;
using Pellalin.NX.ViewModels;

namespace Pellalin.NX.Controls
{
    /// <summary>
    /// An <see cref="AnalysisOutputBarChart"/> is a user control that hosts a <see cref="Chart"/>,
    /// providing an easy-to-bind-to-data bar chart that displays pairs of bars whose scales are automatically
    /// created by the chart. Each pair of bars shares the same title (shown
    /// at the bottom of the x-axis), while the left bar of the pair represents the maximum intensity value and the right bar
    /// of the pair represents the minimum intensity value.
    /// </summary>
    public partial class AnalysisOutputBarChart : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Half the width of one bar slot minus a fixed 12, recomputed on load, resize and every
        /// rebuild.
        /// </summary>
        private double _xLabelOffset;

        /// <summary>
        /// Gets or sets the value of the x-offset needed to ensure the title
        /// of a pair of bars is horizontally centered.
        /// </summary>
        public double XLabelOffset
        {
            get { return _xLabelOffset; }
            set
            {
                _xLabelOffset = value;
                PropertyChanged.InvokePropertyChanged(this, "XLabelOffset");
            }
        }

        private ObservableCollection<AnalysisOutputPair> _dataPairs;

        /// <summary>
        /// Identified the <see cref="MinIntensityColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MinIntensityColorProperty =
            DependencyProperty.Register("MinIntensityColor",
                                        typeof (Brush),
                                        typeof (AnalysisOutputBarChart),
                                        new UIPropertyMetadata(Brushes.Blue, _UpdateMinIntensityColor));

        /// <summary>
        /// Gets or sets the color to apply to the second bar in each pair.
        /// </summary>
        /// <value>
        /// The min intensity color. Defaults to <see cref="Brushes.Blue"/>.
        /// </value>
        public Brush MinIntensityColor
        {
            get { return (Brush) GetValue(MinIntensityColorProperty); }
            set { SetValue(MinIntensityColorProperty, value); }
        }

        /// <summary>
        /// Second bars of each pair sit at indices 2, 5, 8, … of BarsData, because index 0 is
        /// padding and each pair adds three entries.
        /// </summary>
        private static void _UpdateMinIntensityColor(DependencyObject d,
                                                     DependencyPropertyChangedEventArgs e)
        {
            var _this = (AnalysisOutputBarChart) d;
            var minIntensityColor = (Brush) e.NewValue;
            if (_this.BarsData == null)
            {
                return;
            }
            // Recolors existing bars in place and then pushes the same list to the series again,
            // so the chart redraws without a rebuild.
            IEnumerable<AnalysisOutputBarData> minData = _this.BarsData.Where((c, i) => i%3 == 2);
            foreach (AnalysisOutputBarData barData in minData)
            {
                barData.BarColor = minIntensityColor;
            }
            _this.ChartSeries.GetBindingExpression(DataPointSeries.ItemsSourceProperty)
                .UpdateTarget();
        }

        /// <summary>
        /// Identified the <see cref="MaxIntensityColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MaxIntensityColorProperty =
            DependencyProperty.Register("MaxIntensityColor",
                                        typeof (Brush),
                                        typeof (AnalysisOutputBarChart),
                                        new UIPropertyMetadata(Brushes.Red, _UpdateMaxIntensityColor));

        /// <summary>
        /// Gets or sets the color to apply to the first bar in each pair.
        /// </summary>
        /// <value>
        /// The max intensity color. Defaults to <see cref="Brushes.Red"/>.
        /// </value>
        public Brush MaxIntensityColor
        {
            get { return (Brush) GetValue(MaxIntensityColorProperty); }
            set { SetValue(MaxIntensityColorProperty, value); }
        }

        /// <summary>
        /// First bars of each pair sit at indices 1, 4, 7, … of BarsData, after the leading padding
        /// entry.
        /// </summary>
        private static void _UpdateMaxIntensityColor(DependencyObject d,
                                                     DependencyPropertyChangedEventArgs e)
        {
            var _this = (AnalysisOutputBarChart) d;
            var maxIntensityColor = (Brush) e.NewValue;
            if (_this.BarsData == null)
            {
                return;
            }
            IEnumerable<AnalysisOutputBarData> maxData = _this.BarsData.Where((c, i) => i%3 == 1);
            foreach (AnalysisOutputBarData barData in maxData)
            {
                barData.BarColor = maxIntensityColor;
            }
            _this.ChartSeries.GetBindingExpression(DataPointSeries.ItemsSourceProperty)
                .UpdateTarget();
        }

        /// <summary>
        /// Identified the <see cref="Data"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data",
                                        typeof (ObservableCollection<AnalysisOutputPair>),
                                        typeof (AnalysisOutputBarChart),
                                        new UIPropertyMetadata(null, _UpdateValues));

        /// <summary>
        /// Gets or sets a collection of pairs of data to display.
        /// </summary>
        /// <value>The data.</value>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage",
            "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public ObservableCollection<AnalysisOutputPair> Data
        {
            get { return (ObservableCollection<AnalysisOutputPair>) GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        /// <summary>
        /// Gets the bar data derived from <see cref="Data"/>. This gets rebuilt
        /// as data is assigned to the <see cref="AnalysisOutputBarChart"/>.
        /// </summary>
        /// <value>
        /// The individual bar data to display, which is derived from the pairs of intensity
        /// data from the underlying collection of data.
        /// </value>
        public IList<AnalysisOutputBarData> BarsData { get; private set; }

        /// <summary>
        /// Rebuilds only when a different collection instance is assigned. Changes inside the same
        /// collection arrive through CollectionChanged instead.
        /// </summary>
        private static void _UpdateValues(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var _this = d as AnalysisOutputBarChart;
            if (_this == null)
            {
                return;
            }
            if (_this._dataPairs != e.NewValue)
            {
                // Unhooks the old collection first, so a replaced collection can no longer trigger
                // rebuilds of this chart.
                if (_this._dataPairs != null)
                {
                    _this._dataPairs.CollectionChanged -= _this._HandleDataCollectionChanged;
                }
                _this._dataPairs = e.NewValue as ObservableCollection<AnalysisOutputPair>;
                // When null is assigned, BarsData is left as it was.
                if (_this._dataPairs != null)
                {
                    _this._dataPairs.CollectionChanged += _this._HandleDataCollectionChanged;
                    _this._BuildData();
                }
            }
        }

        private void _HandleDataCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // For now, just re-assign everything
            _BuildData();
        }

        /// <summary>
        /// Layout is one transparent padding bar, then for each pair a titled bar, an untitled bar
        /// and a transparent padding bar. The list length is therefore Count*3 + 1.
        /// </summary>
        private void _BuildData()
        {
            // An empty collection shows no bars at all, not even the leading padding. The label
            // offset is not recomputed in this case.
            if (_dataPairs.Count == 0)
            {
                BarsData = new List<AnalysisOutputBarData>();
                ChartSeries.GetBindingExpression(DataPointSeries.ItemsSourceProperty)
                    .UpdateTarget();
                return;
            }
            ObservableCollection<AnalysisOutputPair> localDataPairs = _dataPairs;
            BarsData = new List<AnalysisOutputBarData>(localDataPairs.Count*3 + 1);
            // Each untitled or padding bar gets a label one space longer than the previous one.
            // This keeps every x-axis category distinct while showing only the pair titles.
            var sb = new StringBuilder();
            BarsData.Add(new AnalysisOutputBarData(sb.Append(" ").ToString(), 0, 0,
                                                   Brushes.Transparent /* empty padding */));
            foreach (AnalysisOutputPair pair in localDataPairs)
            {
                // When both values are zero, the pair shows as two zero-height bars. This also
                // avoids dividing by a zero value below.
                if (pair.MaxIntensityValue == 0 && pair.MinIntensityValue == 0)
                {
                    BarsData.Add(new AnalysisOutputBarData(pair.Title,
                                                           0, 0,
                                                           MaxIntensityColor /* red */));
                    BarsData.Add(new AnalysisOutputBarData(sb.Append(" ").ToString(),
                                                           0, 0,
                                                           MinIntensityColor /* blue */));
                }
                else
                {
                    // The larger value of a pair gets 100 and the smaller gets its share of the
                    // larger. For example, values 30 and 60 give 50 and 100.
                    BarsData.Add(new AnalysisOutputBarData(pair.Title,
                                                           pair.MinIntensityValue,
                                                           pair.MinIntensityValue > pair.MaxIntensityValue
                                                            ? 100
                                                            : (pair.MinIntensityValue*100.0)/pair.MaxIntensityValue,
                                                           MaxIntensityColor /* red */));
                    BarsData.Add(new AnalysisOutputBarData(sb.Append(" ").ToString(),
                                                           pair.MaxIntensityValue,
                                                           pair.MaxIntensityValue > pair.MinIntensityValue
                                                            ? 100
                                                            : (pair.MaxIntensityValue*100.0)/pair.MinIntensityValue,
                                                           MinIntensityColor /* blue */));
                }
                BarsData.Add(new AnalysisOutputBarData(sb.Append(" ").ToString(),
                                                       0, 0,
                                                       Brushes.Transparent /* empty padding */));
            }

            _UpdateXOffsetLabel();

            ChartSeries.GetBindingExpression(DataPointSeries.ItemsSourceProperty).UpdateTarget();
        }

        private void _UpdateXOffsetLabel()
        {
            if (BarsData == null)
            {
                return;
            }
            // Example: a series 700 wide holding 7 bars gives 700 / 7 / 2 - 12 = 38.
            XLabelOffset = ((ColumnSeries) Chart.Series[0]).ActualWidth/BarsData.Count/2.0 - 12.0;
        }

        private void _Chart_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _UpdateXOffsetLabel();
        }

        private void _Chart_Loaded(object sender, RoutedEventArgs e)
        {
            _UpdateXOffsetLabel();
        }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisOutputBarChart"/> class.
        /// </summary>
        public AnalysisOutputBarChart()
        {
            InitializeComponent();
        }

        #endregion
    }
}
