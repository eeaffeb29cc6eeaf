using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace GALRARIX.PlateControl
{
    /// <summary>
    /// VirtualizingGrid virtualizes its items - only the visible ones are maintained in memory.
    /// </summary>
    public abstract class VirtualizingGrid : VirtualizingPanel, IScrollInfo
    {
        #region Abstract Members

        /// <summary>
        /// Used to measure its content desired size.
        /// </summary>
        /// <param name="availableSize"></param>
        /// <returns></returns>
        protected abstract override Size MeasureOverride(Size availableSize);

        /// <summary>
        /// Used to arrange its content final size.
        /// </summary>
        /// <param name="finalSize"></param>
        /// <returns></returns>
        protected abstract override Size ArrangeOverride(Size finalSize);

        /// <summary>
        /// Determines whether well at given index is out of range or not.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns>true if well image is out of range, otherwise, false.</returns>
        protected abstract bool IsImageOutOfRange(int x, int y);

        /// <summary>
        /// Determine when virutalizing grid should show vertical and/or horizontal scrollbars.
        /// </summary>
        protected abstract void DetermineScrollBarVisibility();

        /// <summary>
        /// Virtual method for columns changed.
        /// </summary>
        protected abstract void HandleColumnsChanged();

        /// <summary>
        /// Virtual method for rows changed.
        /// </summary>
        protected abstract void HandleRowsChanged();
        #endregion

        #region fields and properties

        /// <summary>
        /// Gets the scroll owner of the scrollViewer. 
        /// </summary>
        protected ScrollViewer Owner { get; private set; }

        /// <summary>
        /// Gets the width of a column.
        /// This is computed during measure/arrange based on the column size and columns.
        /// </summary>
        protected double WidthOfColumn { get; set; }

        /// <summary>
        /// Gets the height of a row.
        /// This is computed during measure/arrange based on the row size and rows.
        /// </summary>
        protected double HeightOfRow { get; set; }

        /// <summary>
        /// Gets the translate transform.
        /// </summary>
        protected TranslateTransform Translation { get; private set; }

        private Point _scrollOffset = new Point(0, 0);
        private bool _canHorizontalScroll = true;
        private bool _canVerticalScroll = true;
        private Size _extent = new Size(0, 0);
        private Size _viewport = new Size(0, 0);
        #endregion

        /// <summary>
        /// Initializes VirtualizingGrid with the default RenderTransform.
        /// </summary>
        protected VirtualizingGrid()
        {
            Translation = new TranslateTransform();
            RenderTransform = Translation;
        }

        /// <summary>
        /// Walks the realized children and recycles every container whose well lies outside the
        /// range reported by IsImageOutOfRange, so only visible wells keep a container.
        /// </summary>
        private void _VirtualizeFarItems()
        {
            var childs = InternalChildren;
            var itemContainerGenerator = (IRecyclingItemContainerGenerator)ItemContainerGenerator;

            int cols = Columns;
            int removeCount = 0;

            // Childs.Count shrinks on each removal, so the bound is re-read on every pass rather
            // than cached.
            for (int i = 0; i < childs.Count; i++)
            {
                // Generator positions are relative to realized items, so index i with offset 0
                // maps to the i-th realized child.
                var currentPosition = new GeneratorPosition(i, 0);
                int itemIndex = itemContainerGenerator.IndexFromGeneratorPosition(currentPosition);
                // Row-major layout: with 12 columns, item 30 is row 2, column 6. Columns must be
                // non-zero here or the division throws.
                int row = itemIndex / cols;
                int column = itemIndex % cols;
                if (IsImageOutOfRange(column, row))
                {
                    // The generator must recycle the container before the panel removes it from
                    // InternalChildren, keeping both lists aligned at the same position.
                    itemContainerGenerator.Recycle(currentPosition, 1);
                    RemoveInternalChildRange(i, 1);
                    ++removeCount;
                    // Stepping back re-examines index i, which now holds the child that followed
                    // the removed one.
                    --i;
                }
            }
        }

        /// <summary>
        /// VirtualizingPanel does not clean up far items automatically. We need to do it ourselves.
        /// </summary>
        protected void CleanUp()
        {
            // Meant to be called from the derived MeasureOverride after new visible items are
            // realized.
            _VirtualizeFarItems();
        }

        /// <summary>
        /// Updates the viewport and extent of the virtualizing grid. The viewport depends on the ActualWidth and ActualHeigh of the grid.
        /// The extent depends on the columns, rows, and the size of each cell. 
        /// Basically, this method used to determine when we need to show the vertical and/or horizontal scollbars.
        /// </summary>
        /// <param name="extent"></param>
        /// <param name="viewport"></param>
        /// <returns>true if the new values are different from the original ones, otherwise, false.</returns>
        protected bool UpdateViewport(Size extent, Size viewport)
        {
            // Extent and viewport are compared separately so either change alone reports true.
            bool hasChanged = false;

            if (false == _PracticallyTheSame(extent, _extent))
            {
                _extent = extent;
                hasChanged = true;
            }

            if (false == _PracticallyTheSame(viewport, _viewport))
            {
                _viewport = viewport;
                hasChanged = true;
            }
            return hasChanged;
        }

        private static bool _PracticallyTheSame(Size firstSize, Size secondSize)
        {
            return PracticallyTheSame(firstSize.Height, secondSize.Height) && PracticallyTheSame(firstSize.Width, secondSize.Width);
        }

        /// <summary>
        /// Indicates whether two doubles are practically the same.
        /// </summary>
        /// <param name="firstSize"></param>
        /// <param name="secondSize"></param>
        /// <returns></returns>
        protected static bool PracticallyTheSame(double firstSize, double secondSize)
        {
            // Tolerance of 1e-9 keeps floating-point noise from layout from counting as a change
            // and causing repeated scroll invalidations.
            return Math.Abs(firstSize - secondSize) < 1e-9;
        }

        /// <summary>
        /// Arranges a wellImageControl.
        /// </summary>
        /// <param name="itemIndex"></param>
        /// <param name="child"></param>
        protected void ArrangeChild(int itemIndex, UIElement child)
        {
            // Same row-major mapping as _VirtualizeFarItems; it needs WidthOfColumn and
            // HeightOfRow set by the current measure pass.
            int x = itemIndex % Columns;
            int y = itemIndex / Columns;

            child.Arrange(new Rect(x * WidthOfColumn, y * HeightOfRow, WidthOfColumn, HeightOfRow));
        }

        #region IScrollInfo Implementation

        /// <summary>
        /// Scroll up another 20 pixels. 
        /// </summary>
        public virtual void LineUp()
        {
            // The step is in device-independent pixels; SetVerticalOffset clamps the result, so
            // stepping past the top lands at 0.
            const double distance = 20;
            double top = VerticalOffset - distance;

            SetVerticalOffset(top);
        }

        /// <summary>
        /// Scroll down another 20 pixels.
        /// </summary>
        public virtual void LineDown()
        {
            const double distance = 20;
            double newBottom = VerticalOffset + distance;

            SetVerticalOffset(newBottom);
        }

        /// <summary>
        /// Scroll left another 20 pixels.
        /// </summary>
        public virtual void LineLeft()
        {
            const double distance = 20;
            double left = HorizontalOffset - distance;

            SetHorizontalOffset(left);
        }

        /// <summary>
        /// Scroll right another 20 pixels.
        /// </summary>
        public virtual void LineRight()
        {
            const double distance = 20;
            double right = HorizontalOffset + distance;

            SetHorizontalOffset(right);
        }

        /// <summary>
        /// Scroll up another viewport height.
        /// </summary>
        public virtual void PageUp()
        {
            // A page is one viewport height; SetVerticalOffset clamps the result to the valid
            // range.
            double longJump = VerticalOffset - _viewport.Height;

            SetVerticalOffset(longJump);
        }

        /// <summary>
        /// Scroll down another viewport height
        /// </summary>
        public virtual void PageDown()
        {
            double longJump = VerticalOffset + _viewport.Height;

            SetVerticalOffset(longJump);
        }

        /// <summary>
        /// Scroll left another viewport width
        /// </summary>
        public virtual void PageLeft()
        {
            double longJump = HorizontalOffset - _viewport.Width;

            SetHorizontalOffset(longJump);
        }

        /// <summary>
        /// Scroll right another viewport width.
        /// </summary>
        public virtual void PageRight()
        {
            double longJump = HorizontalOffset + _viewport.Width;

            SetHorizontalOffset(longJump);
        }

        /// <summary>
        /// These IScrollInfo members are empty, so mouse wheel input does not scroll this panel.
        /// </summary>
        public void MouseWheelUp()
        {
        }

        public void MouseWheelDown()
        {
        }

        public void MouseWheelLeft()
        {
        }

        public void MouseWheelRight()
        {
        }

        /// <summary>
        /// Set the horizontal offset in pixel.
        /// </summary>
        /// <param name="offset"></param>
        public virtual void SetHorizontalOffset(double offset)
        {
            // The translation is updated even when the offset is unchanged, so the render position
            // always follows the clamped value.
            bool hasChanged = ValidateAndUpdateXOffset(offset);

            // The owning ScrollViewer is told only on a real change, which avoids needless
            // scrollbar refreshes.
            if (Owner != null && hasChanged)
            {
                Owner.InvalidateScrollInfo();
            }

            // Re-measure so the derived class can realize the wells that have just come into view.
            InvalidateMeasure();
        }

        /// <summary>
        /// This is the converted X value in range from 0 to viewport width.
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "OK")]
        protected double ValidateXOffset(double offset)
        {
            // When the content fits inside the viewport no scrolling is possible, so the offset is
            // forced to 0.
            if (offset < 0 || _viewport.Width >= _extent.Width)
            {
                offset = 0;
            }
            else if (offset + _viewport.Width >= _extent.Width)
            {
                // Clamp so the right edge of the viewport stops at the extent: extent 1000,
                // viewport 300 gives a maximum offset of 700.
                offset = _extent.Width - _viewport.Width;
            }

            return offset;
        }

        /// <summary>
        /// Validates and updates X offset.
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        protected bool ValidateAndUpdateXOffset(double offset)
        {
            bool hasChanged = false;
            offset = ValidateXOffset(offset);

            if (PracticallyTheSame(_scrollOffset.X, offset) == false)
            {
                _scrollOffset.X = offset;
                hasChanged = true;
            }
            // The panel scrolls by shifting its render transform, so the translation is the
            // negated offset.
            Translation.X = -offset;

            return hasChanged;
        }

        /// <summary>
        /// Set the vertical offset in pixel.
        /// </summary>
        /// <param name="offset"></param>
        public virtual void SetVerticalOffset(double offset)
        {
            // Mirrors SetHorizontalOffset for the Y axis.
            bool hasChanged = ValidateAndUpdateYOffset(offset);

            if (Owner != null && hasChanged)
            {
                Owner.InvalidateScrollInfo();
            }

            InvalidateMeasure();
        }

        /// <summary>
        /// This is the converted Y value in range from 0 to viewport height.
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Seems fine")]
        protected double ValidateYOffset(double offset)
        {
            // Same clamping as ValidateXOffset, using heights.
            if (offset < 0 || _viewport.Height >= _extent.Height)
            {
                offset = 0;
            }
            else if (offset + _viewport.Height >= _extent.Height)
            {
                offset = _extent.Height - _viewport.Height;
            }

            return offset;
        }

        /// <summary>
        /// Validates and updates Y offset.
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        protected bool ValidateAndUpdateYOffset(double offset)
        {
            bool hasChanged = false;
            offset = ValidateYOffset(offset);

            if (PracticallyTheSame(_scrollOffset.Y, offset) == false)
            {
                _scrollOffset.Y = offset;
                hasChanged = true;
            }
            // Negated offset moves the content up as the view scrolls down.
            Translation.Y = -offset;
            return hasChanged;
        }

        /// <summary>
        /// Returns the given rectangle unchanged.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1801:ReviewUnusedParameters", MessageId = "1", Justification = "CollapsablePanel doesn't need to be changed")]
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            // Returning the rectangle unchanged means requests to bring a child into view never
            // move the scroll position.
            return rectangle;
        }

        /// <summary>
        /// We can vertically scroll.
        /// </summary>
        public bool CanVerticallyScroll
        {
            get { return _canVerticalScroll; }
            set { _canVerticalScroll = value; }
        }

        /// <summary>
        /// We can horizontally scroll.
        /// </summary>
        public bool CanHorizontallyScroll
        {
            get { return _canHorizontalScroll; }
            set { _canHorizontalScroll = value; }
        }


        /// <summary>
        /// Gets the extent width for scroll viewer extent.
        /// </summary>
        public double ExtentWidth
        {
            get { return _extent.Width; }
        }

        /// <summary>
        /// Gets the extent height for scroll viewer extent.
        /// </summary>
        public double ExtentHeight
        {
            get { return _extent.Height; }
        }

        /// <summary>
        /// Gets the width for scroll viewer viewport.
        /// </summary>
        public double ViewportWidth
        {
            get { return _viewport.Width; }
        }

        /// <summary>
        /// Gets the height for scroll viewer viewport.
        /// </summary>
        public double ViewportHeight
        {
            get { return _viewport.Height; }
        }

        /// <summary>
        /// Gets the horizontal offset for the viewport.
        /// </summary>
        public double HorizontalOffset
        {
            get { return _scrollOffset.X; }
            protected set { _scrollOffset.X = value; }
        }

        /// <summary>
        /// Gets the vertical offset for the viewport.
        /// </summary>
        public double VerticalOffset
        {
            get { return _scrollOffset.Y; }
            protected set { _scrollOffset.Y = value; }
        }

        /// <summary>
        /// Sets the owner of the scrollviewer.
        /// </summary>
        public ScrollViewer ScrollOwner
        {
            get { return Owner; }
            set
            {
                Owner = value;
                // Scroll bar visibility is decided later at Background priority, after the owner
                // has finished attaching and laid out.
                Action d = DetermineScrollBarVisibility;

                Dispatcher.BeginInvoke(d, System.Windows.Threading.DispatcherPriority.Background);
            }
        }
        #endregion

        #region Dependency Properties
        /// <summary>
        /// Columns DependencyProperty. Default value is zero.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register(
            "Columns",
            typeof(int),
            typeof(VirtualizingGrid),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, _HandleColumnsChanged));

        /// <summary>
        /// Scroll bar visibility is evaluated before the derived class reacts to the new column
        /// count.
        /// </summary>
        static void _HandleColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VirtualizingGrid item = (VirtualizingGrid)d;
            item.DetermineScrollBarVisibility();
            item.HandleColumnsChanged();
        }

        /// <summary>
        /// Gets or sets Columns.
        /// </summary>
        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set
            {
                // Skipping equal values avoids running the change callback again.
                if (value != Columns)
                {
                    SetValue(ColumnsProperty, value);
                }
            }
        }

        /// <summary>
        /// Rows DependencyProperty. Default value is zero.
        /// </summary>
        public static readonly DependencyProperty RowsProperty = DependencyProperty.Register(
            "Rows",
            typeof(int),
            typeof(VirtualizingGrid),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, _HandleRowsChanged));

        static void _HandleRowsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VirtualizingGrid item = (VirtualizingGrid)d;
            item.DetermineScrollBarVisibility();
            item.HandleRowsChanged();
        }

        /// <summary>
        /// Gets or sets Rows.
        /// </summary>
        public int Rows
        {
            get { return (int)GetValue(RowsProperty); }
            set
            {
                if (value != Rows)
                {
                    SetValue(RowsProperty, value);
                }
            }
        }

        /// <summary>
        /// HeaderFontSize DependencyProperty. Default value is 8.35.
        /// </summary>
        public static readonly DependencyProperty HeaderFontSizeProperty = DependencyProperty.Register(
            "HeaderFontSize", 
            typeof(double), 
            typeof(VirtualizingGrid),
            new FrameworkPropertyMetadata(8.35, FrameworkPropertyMetadataOptions.AffectsRender, _HandleHeaderFontSizeChanged));

        static void _HandleHeaderFontSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VirtualizingGrid virtualizingGrid = (VirtualizingGrid)d;

            double oldValue = (double)e.OldValue;
            double newValue = virtualizingGrid.HeaderFontSize;

            virtualizingGrid.HandleHeaderFontSizeChanged(oldValue, newValue);
        }

        /// <summary>
        /// Empty hook; a font size change only triggers the AffectsRender invalidation.
        /// </summary>
        void HandleHeaderFontSizeChanged(double olodValue, double newValue)
        {
        }

        /// <summary>
        /// Gets or sets HeaderFontSize.
        /// </summary>
        public double HeaderFontSize
        {
            get { return (double)GetValue(HeaderFontSizeProperty); }
            set { SetValue(HeaderFontSizeProperty, value); }
        }

        /// <summary>
        /// DisplayAlternateLabels DependencyProperty. Default value is false.
        /// </summary>
        public static readonly DependencyProperty DisplayAlternateLabelsProperty =
            DependencyProperty.Register(
                "DisplayAlternateLabels",
                typeof(bool),
                typeof(VirtualizingGrid),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, DisplayAlternateLabelsChanged));

        /// <summary>
        /// Gets and sets alternate display bool
        /// </summary>
        public bool DisplayAlternateLabels
        {
            get { return (bool)(GetValue(DisplayAlternateLabelsProperty)); }
            set { SetValue(DisplayAlternateLabelsProperty, value); }
        }

        static void DisplayAlternateLabelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion
    }
}
