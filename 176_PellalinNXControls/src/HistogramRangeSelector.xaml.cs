/*
 * Keeps two splitters on a three-column background grid in step with the LowThreshold and
 * HighThreshold percentages, in both directions. A threshold change runs its property-changed
 * callback, which turns the percentage into a star width for the low or high column, using the
 * width left after both splitters and the center column's minimum, and gives the middle column
 * whatever remains. When a splitter drag completes, the column's actual width is turned back into
 * a percentage and written to the threshold, with _disablePositionFeedback set so that write does
 * not move the column again. While the pointer is over a splitter or dragging it,
 * _shouldUpdateSplitterPosition is cleared so outside threshold changes do not move the splitters.
 * When the background resizes, all three column widths are rescaled and both splitters are placed
 * again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace Pellalin.NX.Controls
{
    /// <summary>
    /// A histogram range selector UI that enables the user to
    /// pick thresholds in the values being histogrammed.
    /// </summary>
    /// <remarks>
    /// <para>The Thresholds are specified as a percentage of the points with a
    /// lower value than the Threshold.  The values that are between the
    /// Low and High thresholds are colored differently from those that
    /// are not.</para>
    /// <para>
    /// This is a very specific UI.  The Column Index values 
    /// in the PART_Background must not be changed without first 
    /// updating the C# code that uses it.
    /// </para>
    /// </remarks>
    public partial class HistogramRangeSelector : UserControl
    {
        /// <summary>
        /// Default for Data: 256 zero counts, one array shared by every instance that has no Data
        /// of its own.
        /// </summary>
        private static readonly int[] s_defaultData =
            new int[256];

        #region Public DependencyProperties

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(IEnumerable<int>), typeof(HistogramRangeSelector),
                new UIPropertyMetadata(s_defaultData));

        /// <summary>
        /// Defaults to 5 and binds two-way, so a threshold set by a splitter drag flows back to the
        /// bound source; each change goes through _HandleLowThresholdChanged.
        /// </summary>
        public static readonly DependencyProperty LowThresholdProperty =
            DependencyProperty.Register("LowThreshold", typeof(double), typeof(HistogramRangeSelector),
                new FrameworkPropertyMetadata(5.0, new PropertyChangedCallback(_HandleLowThresholdChanged))
                {
                    BindsTwoWayByDefault = true
                });

        /// <summary>
        /// Defaults to 95; it is stored as a percentage from the left, so the high column's width
        /// comes from 100 minus this value.
        /// </summary>
        public static readonly DependencyProperty HighThresholdProperty =
            DependencyProperty.Register("HighThreshold", typeof(double), typeof(HistogramRangeSelector),
                new FrameworkPropertyMetadata(95.0, new PropertyChangedCallback(_HandleHighThresholdChanged))
                {
                    BindsTwoWayByDefault = true
                });

        public static readonly DependencyProperty ToolTipDisplayedProperty =
            DependencyProperty.Register("ToolTipDisplayed", typeof(bool), typeof(HistogramRangeSelector),
                new UIPropertyMetadata(true));

        /// <summary>
        /// There is no change callback here or on ShowLowSplitter, so toggling either only changes
        /// the columns at the next threshold change or resize.
        /// </summary>
        public static readonly DependencyProperty ShowHighSplitterProperty =
            DependencyProperty.Register("ShowHighSplitter", typeof(bool), typeof(HistogramRangeSelector),
                new UIPropertyMetadata(true));

        public static readonly DependencyProperty ShowLowSplitterProperty =
            DependencyProperty.Register("ShowLowSplitter", typeof(bool), typeof(HistogramRangeSelector),
                new UIPropertyMetadata(true));

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(HistogramRangeSelector),
                new UIPropertyMetadata(null));

        [SuppressMessage("Microsoft.Usage", 
            "CA2227:CollectionPropertiesShouldBeReadOnly", 
            Justification="This is a DependencyProperty, and so must be both Readable and Writeable to function.")]
        public IEnumerable<int> Data
        {
            get
            {
                return (IEnumerable<int>)GetValue(DataProperty);
            }
            set
            {
                SetValue(DataProperty, value);
            }
        }

        public double LowThreshold
        {
            get
            {
                return (double)GetValue(LowThresholdProperty);
            }
            set
            {
                SetValue(LowThresholdProperty, value);
            }
        }

        public double HighThreshold
        {
            get
            {
                return (double)GetValue(HighThresholdProperty);
            }
            set
            {
                SetValue(HighThresholdProperty, value);
            }
        }

        public bool ToolTipDisplayed
        {
            get
            {
                return (bool)GetValue(ToolTipDisplayedProperty);
            }
            set
            {
                SetValue(ToolTipDisplayedProperty, value);
            }
        }

        public bool ShowHighSplitter
        {
            get
            {
                return (bool)GetValue(ShowHighSplitterProperty);
            }
            set
            {
                SetValue(ShowHighSplitterProperty, value);
            }
        }

        public bool ShowLowSplitter
        {
            get
            {
                return (bool)GetValue(ShowLowSplitterProperty);
            }
            set
            {
                SetValue(ShowLowSplitterProperty, value);
            }
        }

        public string Label
        {
            get
            {
                return (string)GetValue(LabelProperty);
            }
            set
            {
                SetValue(LabelProperty, value);
            }
        }

        #endregion // Public DependencyProperties
        #region Event Handlers

        /// <summary>
        /// Set only for the moment a drag handler writes a threshold, so the threshold callbacks do
        /// not recompute the column the user just placed.
        /// </summary>
        private bool _disablePositionFeedback = false;
        /// <summary>
        /// Column widths are star values kept equal to pixel widths, so on resize each is scaled by
        /// new width over old sum: columns 100, 200 and 100 (sum 400) in a grid now 800 wide become
        /// 200, 400 and 200. The splitters are then placed again from the current thresholds.
        /// </summary>
        private void _HandleSizeChanged(object sender, SizeChangedEventArgs e)
        {
            double normalizationFactor = this._NormalizationFactor;
            this.PartLowRangeColumn.Width = new GridLength(PartLowRangeColumn.Width.Value * normalizationFactor, GridUnitType.Star);
            this.PartMiddleColumn.Width = new GridLength(PartMiddleColumn.Width.Value * normalizationFactor, GridUnitType.Star);
            this.PartHighRangeColumn.Width = new GridLength(PartHighRangeColumn.Width.Value * normalizationFactor, GridUnitType.Star);
            this._UpdateLowSplitterPosition();
            this._UpdateHighSplitterPosition();
        }
        /// <summary>
        /// Returns 0 instead of dividing when all three column widths are zero, which leaves every
        /// column at zero width after the rescale.
        /// </summary>
        private double _NormalizationFactor
        {
            get
            {
                double newWidth = PartBackground.ActualWidth;
                double oldWidth =
                    PartLowRangeColumn.Width.Value +
                    PartMiddleColumn.Width.Value +
                    PartHighRangeColumn.Width.Value;

                if (!oldWidth.Equals(0.0))
                    return newWidth / oldWidth;
                return 0.0;
            }
        }
        /// <summary>
        /// Skips the update while a drag handler is writing the value or while the user is over or
        /// dragging a splitter.
        /// </summary>
        private static void _HandleLowThresholdChanged
            ( DependencyObject d
            , DependencyPropertyChangedEventArgs e
            )
        {
            HistogramRangeSelector hrs = d as HistogramRangeSelector;
            if (null != hrs)
            {
                if (!hrs._disablePositionFeedback && hrs._shouldUpdateSplitterPosition)
                    hrs._UpdateLowSplitterPosition();
            }
        }
        /// <summary>
        /// Worked example: background 420 wide, splitters 5 each, center minimum 10, so the sizing
        /// width is 400; LowThreshold 5 gives 20 plus 5 for the splitter, a low column of 25.
        /// Nothing happens before layout, while the sizing width is zero or less.
        /// </summary>
        private void _UpdateLowSplitterPosition()
        {
            if (_TotalSizingWidth > 0)
            {
                // Update if out of range
                double newWidth;
                // A hidden low splitter collapses its column to zero.
                if (ShowLowSplitter)
                {
                    double newWidthPct = LowThreshold;
                    newWidthPct = Math.Max(0.0, newWidthPct);
                    newWidthPct = Math.Min(100.0, newWidthPct);

                    // The low column also holds its splitter, so the splitter's width is added
                    // here and subtracted again in _HandleLowSplitterPositionChanged.
                    newWidth = (newWidthPct * _TotalSizingWidth / 100.0)
                                + PartLowRangeSplitter.ActualWidth;
                }
                else
                {
                    newWidth =  0;
                }

                // Only apply if value changed
                if (PartLowRangeColumn.Width.Value != newWidth)
                {
                    PartLowRangeColumn.Width = new GridLength(newWidth, GridUnitType.Star);

                    // Update neighbor columns so that 
                    // the adjacent splitter will be in the correct place.
                    double newMiddleWidth = PartBackground.ActualWidth - newWidth - PartHighRangeColumn.Width.Value;
                    // The middle column takes the rest but never less than 1, so its star width
                    // stays positive even when the outer columns fill the grid.
                    newMiddleWidth = Math.Max(1, newMiddleWidth);
                    PartMiddleColumn.Width = new GridLength(newMiddleWidth, GridUnitType.Star);
                }
            }
        }
        
        private static void _HandleHighThresholdChanged
            ( DependencyObject d
            , DependencyPropertyChangedEventArgs e
            )
        {
            HistogramRangeSelector hrs = d as HistogramRangeSelector;
            if (null != hrs)
            {
                if (!hrs._disablePositionFeedback && hrs._shouldUpdateSplitterPosition)
                    hrs._UpdateHighSplitterPosition();
            }
        }

        private void _UpdateHighSplitterPosition()
        {
            if (_TotalSizingWidth > 0)
            {
                // Update if out of range
                double newWidth;
                if (ShowHighSplitter)
                {
                    // HighThreshold 95 leaves 5 percent for the high column; with a sizing width
                    // of 400 that is 20 plus the splitter's 5, giving 25.
                    double newWidthPct = 100.0 - HighThreshold;
                    newWidthPct = Math.Max(0.0, newWidthPct);
                    newWidthPct = Math.Min(100.0, newWidthPct);

                    newWidth = (newWidthPct * _TotalSizingWidth / 100.0)
                                + PartHighRangeSplitter.ActualWidth;
                }
                else
                {
                    newWidth = 0.0;
                }

                // Only apply if value changed
                if (PartHighRangeColumn.Width.Value != newWidth)
                {
                    // When the high splitter is hidden the column becomes a fixed zero width
                    // instead of a star width.
                    PartHighRangeColumn.Width = (ShowHighSplitter)
                        ? new GridLength(newWidth, GridUnitType.Star)
                        : new GridLength(0.0);

                    // Update neighbor columns so that 
                    // the adjacent splitter will be in the correct place.
                    double newMiddleWidth = PartBackground.ActualWidth - newWidth - PartLowRangeColumn.Width.Value;
                    newMiddleWidth = Math.Max(1, newMiddleWidth);
                    PartMiddleColumn.Width = new GridLength(newMiddleWidth, GridUnitType.Star);
                }
            }
        }

        /// <summary>
        /// Width that the percentages are spread over: the background minus both splitters and the
        /// middle column's minimum. It is zero or less before layout, which the position updates
        /// check for.
        /// </summary>
        private double _TotalSizingWidth
        {
            get
            {
                return PartBackground.ActualWidth
                                - PartLowRangeSplitter.ActualWidth
                                - PartHighRangeSplitter.ActualWidth
                                - _MinimumCenterColumnWidth;
            }
        }
        /// <summary>
        /// Column index 1 of PartBackground is taken to be the middle column; the XAML column order
        /// must match.
        /// </summary>
        private double _MinimumCenterColumnWidth
        {
            get
            {
                return PartBackground.ColumnDefinitions[1].MinWidth;
            }
        }

        /// <summary>
        /// Reverses _UpdateLowSplitterPosition: a low column of 25 with a 5-wide splitter over a
        /// sizing width of 400 gives 5 percent. The result is kept at or above 0 and, while the
        /// high splitter shows, at or below HighThreshold so the two thresholds never cross.
        /// </summary>
        private void _HandleLowSplitterPositionChanged(Object sender, DragDeltaEventArgs e)
        {
            double newPctFromWidth =
                (PartLowRangeColumn.ActualWidth - PartLowRangeSplitter.ActualWidth)
                * 100.0 / _TotalSizingWidth;

            newPctFromWidth = Math.Max(0.0, newPctFromWidth);
            if (ShowHighSplitter)
                newPctFromWidth = Math.Min(HighThreshold, newPctFromWidth);

            // The flag is cleared right after the assignment; the assignment runs the change
            // callback synchronously, so the callback sees it set.
            _disablePositionFeedback = true;
            LowThreshold = newPctFromWidth;
            _disablePositionFeedback = false;
        }

        /// <summary>
        /// A high column of 25 with a 5-wide splitter over a sizing width of 400 gives (400 - 20) *
        /// 100 / 400 = 95. The result is kept at or below 100 and, while the low splitter shows, at
        /// or above LowThreshold.
        /// </summary>
        private void _HandleHighSplitterPositionChanged(Object sender, DragDeltaEventArgs e)
        {
            double newPctFromWidth =
                (_TotalSizingWidth -
                (PartHighRangeColumn.ActualWidth - PartHighRangeSplitter.ActualWidth))
                * 100.0 / _TotalSizingWidth;

            if (ShowLowSplitter)
                newPctFromWidth = Math.Max(LowThreshold, newPctFromWidth);
            newPctFromWidth = Math.Min(100.0, newPctFromWidth);

            _disablePositionFeedback = true;
            HighThreshold = newPctFromWidth;
            _disablePositionFeedback = false;
        }

        /// <summary>
        /// Cleared while the pointer is over a splitter or dragging it, so threshold callbacks
        /// leave the columns to the user.
        /// </summary>
        private bool _shouldUpdateSplitterPosition = true;
        private void _CtlSplitterDragStarted(object sender, DragStartedEventArgs e)
        {
            this._shouldUpdateSplitterPosition = false;
        }
        
        /// <summary>
        /// Threshold updates are enabled again before the final column width is read back into the
        /// matching threshold; the null arguments are safe because both position handlers ignore
        /// their parameters.
        /// </summary>
        private void _CtlSplitterDragCompleted(object sender, DragCompletedEventArgs e)
        {
            this._shouldUpdateSplitterPosition = true;

            if (sender == this.PartLowRangeSplitter)
                this._HandleLowSplitterPositionChanged(null, null);
            else if (sender == this.PartHighRangeSplitter)
                this._HandleHighSplitterPositionChanged(null, null);
        }

        /// <summary>
        /// Entering a splitter stops threshold changes from moving the columns, and leaving it lets
        /// them move again.
        /// </summary>
        private void _CtlSplitterMouseEnter(object sender, MouseEventArgs e)
        {
            this._shouldUpdateSplitterPosition = false;
        }

        private void _CtlSplitterMouseLeave(object sender, MouseEventArgs e)
        {
            this._shouldUpdateSplitterPosition = true;
        }

        #endregion // Event Handlers

        /// <summary>
        /// The SizeChanged handler is attached after InitializeComponent, since PartBackground is
        /// created there.
        /// </summary>
        public HistogramRangeSelector()
        {
            InitializeComponent();
            PartBackground.SizeChanged += new SizeChangedEventHandler(_HandleSizeChanged);
        }
    }
}
