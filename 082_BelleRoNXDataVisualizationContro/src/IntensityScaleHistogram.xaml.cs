using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace BelleRo.NX.DataVisualizationControls {
    public class IntensityScaleHistogram : ContentControl, System.Windows.Markup.IComponentConnector {
        static readonly int[] s_defaultData = new int[256];

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(IntensityScaleHistogram),
                                        new PropertyMetadata(s_defaultData, _HandleDataChanged));

        public static readonly DependencyProperty LowRangePercentProperty =
            DependencyProperty.Register("LowRangePercent", typeof(double), typeof(IntensityScaleHistogram),
                                        new FrameworkPropertyMetadata(5.0, FrameworkPropertyMetadataOptions.AffectsRender, _HandleLowRangePercentChanged));

        public static readonly DependencyProperty HighRangePercentProperty =
            DependencyProperty.Register("HighRangePercent", typeof(double), typeof(IntensityScaleHistogram),
                                        new FrameworkPropertyMetadata(95.0, FrameworkPropertyMetadataOptions.AffectsRender, _HandleHighRangePercentChanged));

        public static readonly DependencyProperty RangeToolTipDisplayProperty =
            DependencyProperty.Register("IsRangeToolTipDisplay", typeof(bool), typeof(IntensityScaleHistogram),
                                        new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ShowThumbsProperty =
            DependencyProperty.Register("ShowThumbs", typeof(bool), typeof(IntensityScaleHistogram),
                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, _HandleShowThumbsChanged));

        bool _disablePositionFeedback;
        bool _shouldUpdateThumbPosition = true;

        public IntensityScaleHistogram() {
            InitializeComponent();

            _ctlBackground.SizeChanged += _HandleSizeChanged;
        }

        double _NormalizationFactor {
            get {
                var actualWidth = _ctlBackground.ActualWidth;
                var sum = _ctlLowRangeColumn.Width.Value + _ctlMiddleColumn.Width.Value + _ctlHighRangeColumn.Width.Value;
                return sum != 0.0 ? actualWidth / sum : 0.0;
            }
        }

        void _HandleSizeChanged(object sender, SizeChangedEventArgs e) {
            var factor = _NormalizationFactor;
            _ctlLowRangeColumn.Width = new GridLength(_ctlLowRangeColumn.Width.Value * factor, GridUnitType.Star);
            _ctlMiddleColumn.Width = new GridLength(_ctlMiddleColumn.Width.Value * factor, GridUnitType.Star);
            _ctlHighRangeColumn.Width = new GridLength(_ctlHighRangeColumn.Width.Value * factor, GridUnitType.Star);
            _SetLowSplitterPosition();
            _SetHighSplitterPosition();
        }

        static void _HandleDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var sightControl = d as IntensityScaleHistogram;
            if (sightControl != null) {
                sightControl.Visibility = e.NewValue != null ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public object Data {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        public double LowRangePercent {
            get { return (double) GetValue(LowRangePercentProperty); }
            set { SetValue(LowRangePercentProperty, value); }
        }

        static void _HandleLowRangePercentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var me = d as IntensityScaleHistogram;
            if (me != null && !me._disablePositionFeedback && me._shouldUpdateThumbPosition) {
                me._SetLowSplitterPosition();
            }
        }

        void _SetLowSplitterPosition() {
            if (_TotalSizingWidth > 0) {
                var lowPercent = LowRangePercent;
                lowPercent = Math.Max(0, lowPercent);
                lowPercent = Math.Min(100, lowPercent);
                var newColumnSize = lowPercent * _TotalSizingWidth / 100 + _ctlLowRangeSplitter.ActualWidth;
                if (_ctlLowRangeColumn.Width.Value != newColumnSize) {
                    _ctlLowRangeColumn.Width = new GridLength(newColumnSize, GridUnitType.Star);
                    var middleSize = _ctlBackground.ActualWidth - newColumnSize - _ctlHighRangeColumn.Width.Value;
                    middleSize = Math.Max(1.0, middleSize);
                    _ctlMiddleColumn.Width = new GridLength(middleSize, GridUnitType.Star);
                }
            }
        }

        public double HighRangePercent {
            get { return (double) GetValue(HighRangePercentProperty); }
            set { SetValue(HighRangePercentProperty, value); }

        }
        public bool IsRangeToolTipDisplay {
            get { return (bool) GetValue(RangeToolTipDisplayProperty); }
            set { SetValue(RangeToolTipDisplayProperty, value); }

        }

        static void _HandleHighRangePercentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var me = d as IntensityScaleHistogram;
            if (me != null && !me._disablePositionFeedback && me._shouldUpdateThumbPosition) {
                me._SetHighSplitterPosition();
            }
        }

        void _SetHighSplitterPosition() {
            if (_TotalSizingWidth > 0) {
                var highPercent = 100 - HighRangePercent;
                highPercent = Math.Max(0, highPercent);
                highPercent = Math.Min(100, highPercent);
                var newColumnSize = highPercent * _TotalSizingWidth / 100 + _ctlHighRangeSplitter.ActualWidth;
                if (_ctlHighRangeColumn.Width.Value != newColumnSize) {
                    _ctlHighRangeColumn.Width = new GridLength(newColumnSize, GridUnitType.Star);
                    var middleSize = _ctlBackground.ActualWidth - newColumnSize - _ctlLowRangeColumn.Width.Value;
                    middleSize = Math.Max(1.0, middleSize);
                    _ctlMiddleColumn.Width = new GridLength(middleSize, GridUnitType.Star);
                }
            }
        }

        double _TotalSizingWidth {
            get { return _ctlBackground.ActualWidth - _ctlLowRangeSplitter.ActualWidth - _ctlHighRangeSplitter.ActualWidth - _MinimumCenterAreaWidth; }
        }

        double _MinimumCenterAreaWidth {
            get { return _ctlBackground.ColumnDefinitions[1].MinWidth; }
        }

        public bool ShowThumbs {
            get { return (bool) GetValue(ShowThumbsProperty); }
            set { SetValue(ShowThumbsProperty, value); }
        }

        public override void OnApplyTemplate() {
            _HandleShowThumbsChanged(this, default(DependencyPropertyChangedEventArgs));
        }

        static void _HandleShowThumbsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var histogram = d as IntensityScaleHistogram;
            if (histogram != null) {
                if (histogram.ShowThumbs) {
                    histogram._ctlLowRangeSplitter.Visibility = Visibility.Visible;
                    histogram._ctlHighRangeSplitter.Visibility = Visibility.Visible;
                } else {
                    histogram._ctlLowRangeSplitter.Visibility = Visibility.Hidden;
                    histogram._ctlHighRangeSplitter.Visibility = Visibility.Hidden;
                }
            }
        }

        void _HandleLowRangeSplitterPositionChanged(object sender, DragDeltaEventArgs e) {
            var lowPercent = (_ctlLowRangeColumn.ActualWidth - _ctlLowRangeSplitter.ActualWidth) * 100 / _TotalSizingWidth;
            lowPercent = Math.Max(0, lowPercent);
            lowPercent = Math.Min(HighRangePercent, lowPercent);
            _disablePositionFeedback = true;
            LowRangePercent = lowPercent;
            _disablePositionFeedback = false;

            if (IsRangeToolTipDisplay)
                _SetToolTipPosition(_ctlLowRangeToolTip, _ctlLowRangeSplitter);
        }

        void _HandleHighRangeSplitterPositionChanged(object sender, DragDeltaEventArgs e) {
            var highPercent = (_TotalSizingWidth - (_ctlHighRangeColumn.ActualWidth - _ctlHighRangeSplitter.ActualWidth)) * 100 / _TotalSizingWidth;
            highPercent = Math.Max(LowRangePercent, highPercent);
            highPercent = Math.Min(100, highPercent);
            _disablePositionFeedback = true;
            HighRangePercent = highPercent;
            _disablePositionFeedback = false;

            _SetToolTipPosition(_ctlHighRangeToolTip, _ctlHighRangeSplitter);
        }

        void _SetToolTipPosition(Popup toolTip, Visual splitter) {
            var offSet = VisualTreeHelper.GetOffset(splitter);
            toolTip.HorizontalOffset = offSet.X - 10;
            toolTip.VerticalOffset = offSet.Y - 30;
        }

        void _CtlSplitter_DragStarted(object sender, DragStartedEventArgs e) {
            _shouldUpdateThumbPosition = false;
        }

        void _CtlSplitter_DragCompleted(object sender, DragCompletedEventArgs e) {
            _shouldUpdateThumbPosition = true;
            if (sender == _ctlLowRangeSplitter) {
                _HandleLowRangeSplitterPositionChanged(null, null);
            } else {
                _HandleHighRangeSplitterPositionChanged(null, null);
            }
        }

        void _CtlSplitter_MouseEnter(object sender, MouseEventArgs e) {
            _shouldUpdateThumbPosition = false;
            if (sender == _ctlLowRangeSplitter) {
                if (IsRangeToolTipDisplay) {
                    _ctlLowRangeToolTip.IsOpen = true;
                    _SetToolTipPosition(_ctlLowRangeToolTip, _ctlLowRangeSplitter);
                }
            } else if (sender == _ctlHighRangeSplitter) {
                if (IsRangeToolTipDisplay) {
                    _ctlHighRangeToolTip.IsOpen = true;
                    _SetToolTipPosition(_ctlHighRangeToolTip, _ctlHighRangeSplitter);
                }
            }
        }

        void _CtlSplitter_MouseLeave(object sender, MouseEventArgs e) {
            if (sender == _ctlLowRangeSplitter) {
                if (IsRangeToolTipDisplay) {
                    _ctlLowRangeToolTip.IsOpen = false;
                }
            } else if (sender == _ctlHighRangeSplitter) {
                if (IsRangeToolTipDisplay) {
                    _ctlHighRangeToolTip.IsOpen = false;
                }
            }
            _shouldUpdateThumbPosition = true;
        }


        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal IntensityScaleHistogram _cIntensityScaleHistogram;

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal Grid _ctlBackground;

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal ColumnDefinition _ctlLowRangeColumn;

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal ColumnDefinition _ctlMiddleColumn;

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal ColumnDefinition _ctlHighRangeColumn;

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal FixedGridSplitter _ctlLowRangeSplitter;

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal Popup _ctlLowRangeToolTip;

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal FixedGridSplitter _ctlHighRangeSplitter;

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        internal Popup _ctlHighRangeToolTip;

        private bool _contentLoaded;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/BelleRo.NX.DataVisualizationControls;component/intensityscalehistogram.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes"), 
        SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"), 
        SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily"), 
        DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0"), EditorBrowsable(EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId) {
                case 1:
                    this._cIntensityScaleHistogram = (IntensityScaleHistogram) target;
                    break;
                case 2:
                    this._ctlBackground = (System.Windows.Controls.Grid) target;
                    break;
                case 3:
                    this._ctlLowRangeColumn = (System.Windows.Controls.ColumnDefinition) target;
                    break;
                case 4:
                    this._ctlMiddleColumn = (System.Windows.Controls.ColumnDefinition) target;
                    break;
                case 5:
                    this._ctlHighRangeColumn = (System.Windows.Controls.ColumnDefinition) target;
                    break;
                case 6:
                    this._ctlLowRangeSplitter = ((FixedGridSplitter) (target));
                    // The splitters' events as the markup attaches them.
                    this._ctlLowRangeSplitter.DragDelta += this._HandleLowRangeSplitterPositionChanged;
                    this._ctlLowRangeSplitter.DragStarted += this._CtlSplitter_DragStarted;
                    this._ctlLowRangeSplitter.DragCompleted += this._CtlSplitter_DragCompleted;
                    this._ctlLowRangeSplitter.MouseEnter += this._CtlSplitter_MouseEnter;
                    this._ctlLowRangeSplitter.MouseLeave += this._CtlSplitter_MouseLeave;
                    return;
                case 7:
                    this._ctlLowRangeToolTip = ((System.Windows.Controls.Primitives.Popup) (target));
                    return;
                case 8:
                    this._ctlHighRangeSplitter = ((FixedGridSplitter) (target));
                    this._ctlHighRangeSplitter.DragDelta += this._HandleHighRangeSplitterPositionChanged;
                    this._ctlHighRangeSplitter.DragStarted += this._CtlSplitter_DragStarted;
                    this._ctlHighRangeSplitter.DragCompleted += this._CtlSplitter_DragCompleted;
                    this._ctlHighRangeSplitter.MouseEnter += this._CtlSplitter_MouseEnter;
                    this._ctlHighRangeSplitter.MouseLeave += this._CtlSplitter_MouseLeave;
                    return;
                case 9:
                    this._ctlHighRangeToolTip = ((System.Windows.Controls.Primitives.Popup) (target));
                    return;
                default:
                    this._contentLoaded = true;
                    break;
            }
        }
    }
}
