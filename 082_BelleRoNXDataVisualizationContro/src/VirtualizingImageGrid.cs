using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using BelleRo.StatusOutput;

namespace BelleRo.NX.DataVisualizationControls
{
    /// <summary>
    /// Scrolling panel that lays items out column-major: item index i sits in column i / Rows and
    /// row i % Rows. Scrolling moves the whole panel through a render transform instead of
    /// re-arranging children.
    /// </summary>
    public abstract class VirtualizingImageGrid : VirtualizingPanel, IScrollInfo
    {
        protected VirtualizingImageGrid()
            : base()
        {
            // for scrolling
            Translation = new TranslateTransform();
            // Offsets are applied by negating them into this transform, so children keep their
            // unscrolled arrange positions.
            RenderTransform = Translation;
        }

        /// <summary>
        /// This is a callback to remove image children of this panel that are very far out of range.  
        /// It lets the WPF virtualizing engine virtualize unused images when scrolling and zooming.
        /// </summary>
        private void _VirtualizeFarImages()
        {
            // Runs at ApplicationIdle. Each child's item index is turned back into a column and
            // row position with the same column-major rule ArrangeChild uses.
            var childrenCollection = InternalChildren;
            var generator = ItemContainerGenerator;
            var rows = Rows;
            var childElementsRemoved = 0;

            for (var childIndex = 0; childIndex < childrenCollection.Count; childIndex++)
            {
                var childPosition = new GeneratorPosition(childIndex, 0);
                var childImageIndex = generator.IndexFromGeneratorPosition(childPosition);
                // With Rows = 3, item 7 gives x = 2 and y = 1. Rows of zero would throw
                // DivideByZeroException here.
                var childXPosition = childImageIndex / rows;
                var childYPosition = childImageIndex % rows;

                if (IsImageOutOfRange(childXPosition, childYPosition))
                {
                    // The container is released before the visual child is removed so the
                    // generator's positions stay aligned with InternalChildren.
                    generator.Remove(childPosition, 1);
                    // The loop index still advances after a removal, so the child that shifts into
                    // this slot is not checked on this pass.
                    RemoveInternalChildRange(childIndex, 1);
                    childElementsRemoved++;
                }
            }

            if (childElementsRemoved > 0)
            {
                s_log.Debug("VirtualizedFarImages virtualized " + childElementsRemoved + " elements");
            }

            // allow another CallVirtualizeFarImages request
            _cleanupRequested = false;
        }

        /// <summary>
        /// Removes all of the off-screen images that are far from the viewport (and leaves those that are close for smooth scrolling).
        /// </summary>
        protected void CleanUp()
        {
            //// CleanUp deletes elements no longer needed in the MeasureOverride method.
            //// This can only safely be done when this Grid is full expanded (which occurs
            //// usually during the ApplicationIdle time because the WPF scroller code will
            //// run all of the way down to extent size only during ApplicationIdle).

            //// When the WPF view is huge, this memory optimization is crucial to reduce the
            //// amount of time that the GUI freezes as the user zooms out.

            if (_cleanupRequested == false)
            {
                // Set before queuing so repeated calls during one layout pass queue at most one
                // idle callback; _VirtualizeFarImages clears it when it runs.
                _cleanupRequested = true;
                Action virtualizeFarImagesDelegate = _VirtualizeFarImages;
                Dispatcher.BeginInvoke(virtualizeFarImagesDelegate, DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// Stores the new extent and viewport and returns true if either moved by more than the
        /// comparison threshold, telling the caller to refresh the scroll owner.
        /// </summary>
        protected bool UpdateViewport(Size extent, Size viewport)
        {
            var changed = false;

            if (PracticallyTheSame(extent, _extent) == false)
            {
                _extent = extent;
                changed = true;
            }

            if (PracticallyTheSame(viewport, _viewport) == false)
            {
                _viewport = viewport;
                changed = true;
            }

            return changed;
        }

        private static bool PracticallyTheSame(Size firstSize, Size secondSize)
        {
            return PracticallyTheSame(firstSize.Height, secondSize.Height) &&
                   PracticallyTheSame(firstSize.Width, secondSize.Width);
        }

        protected static bool PracticallyTheSame(double firstSize, double secondSize)
        {
            // Absolute tolerance of 1e-9 absorbs floating-point noise from repeated multiply and
            // divide during zoom.
            return Math.Abs(firstSize - secondSize) < DoubleComparisonThreshold;
        }

        //// Derived class is responsible for looking up the UIElement in InternalChildren using itemIndex
        protected void ArrangeChild(int itemIndex, UIElement child)
        {
            var rowPosition = itemIndex % Rows;
            var columnPosition = itemIndex / Rows;
            child.Arrange(new Rect(
                columnPosition * WidthOfColumn,
                rowPosition * HeightOfRow,
                WidthOfColumn,
                HeightOfRow));
        }

        //// Scrolling methods

        public virtual void LineUp() { SetVerticalOffset(VerticalOffset - PIXELS_PER_LINE); }

        public virtual void LineDown() { SetVerticalOffset(VerticalOffset + PIXELS_PER_LINE); }

        public virtual void LineLeft() { SetHorizontalOffset(HorizontalOffset - PIXELS_PER_LINE); }

        public virtual void LineRight() { SetHorizontalOffset(HorizontalOffset + PIXELS_PER_LINE); }

        /// <summary>
        /// A page scroll moves by one viewport; the target offset is clamped in Set*Offset.
        /// </summary>
        public virtual void PageUp() { SetVerticalOffset(VerticalOffset - _viewport.Height); }

        public virtual void PageDown() { SetVerticalOffset(VerticalOffset + _viewport.Height); }

        public virtual void PageLeft() { SetHorizontalOffset(HorizontalOffset - _viewport.Width); }

        public virtual void PageRight() { SetHorizontalOffset(HorizontalOffset + _viewport.Width); }

        /// <summary>
        /// The wheel is handled elsewhere, where it zooms the cell width rather than scrolling.
        /// </summary>
        public void MouseWheelUp() { /* No-op, leave scrolling to ScrollViewer */ }
        public void MouseWheelDown() { /* No-op, leave scrolling to ScrollViewer */ }
        public void MouseWheelLeft() { /* No-op, leave scrolling to ScrollViewer */ }
        public void MouseWheelRight() { /* No-op, leave scrolling to ScrollViewer */ }

        /// <summary>
        /// Measure is invalidated even when the offset did not change, so realized children are
        /// refreshed after every request.
        /// </summary>
        public virtual void SetHorizontalOffset(double offset)
        {
            var changedHorizontally = ValidateAndUpdateXOffset(offset);
            if (Owner != null && changedHorizontally)
            {
                Owner.InvalidateScrollInfo();
            }

            InvalidateMeasure();
        }

        /// <summary>
        /// Clamps to [0, extent - viewport]. When content fits in the viewport the offset is always
        /// 0; for example, extent 1000 and viewport 300 cap a request of 900 at 700.
        /// </summary>
        protected double ValidateXOffset(double offset)
        {
            // handle obviously out of bounds
            if (offset < 0 || _viewport.Width >= _extent.Width)
            {
                offset = 0;
            }
            else
            {
                // handle scrolling past max
                if (offset + _viewport.Width >= _extent.Width)
                {
                    offset = _extent.Width - _viewport.Width;
                }
            }

            return offset;
        }

        protected bool ValidateAndUpdateXOffset(double offset)
        {
            var changedHorizontally = false;

            offset = ValidateXOffset(offset);

            if (PracticallyTheSame(_scrollOffset.X, offset) == false)
            {
                _scrollOffset.X = offset;
                changedHorizontally = true;
            }

            // The transform is set even when the stored offset is unchanged, keeping it in step
            // after a clamp.
            Translation.X = -offset;
            return changedHorizontally;
        }

        public virtual void SetVerticalOffset(double offset)
        {
            var changedVertically = ValidateAndUpdateYOffset(offset);
            if (Owner != null && changedVertically)
            {
                Owner.InvalidateScrollInfo();
            }

            InvalidateMeasure();
        }

        protected double ValidateYOffset(double offset)
        {
            // handle obviously out of bounds
            if (offset < 0 || _viewport.Height >= _extent.Height)
            {
                offset = 0;
            }
            else
            {
                // handle scrolling past max
                if (offset + _viewport.Height >= _extent.Height)
                {
                    offset = _extent.Height - _viewport.Height;
                }
            }

            return offset;
        }

        protected bool ValidateAndUpdateYOffset(double offset)
        {
            var changedVertically = false;

            offset = ValidateYOffset(offset);

            if (PracticallyTheSame(_scrollOffset.Y, offset) == false)
            {
                _scrollOffset.Y = offset;
                changedVertically = true;
            }

            Translation.Y = -offset;
            return changedVertically;
        }

        /// <summary>
        /// Returns the rectangle unchanged; this panel performs no scroll to bring the visual into
        /// view.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            // we can't actually make things visible so dont bother
            return rectangle;
        }

        public bool CanVerticallyScroll
        {
            get { return _canVerticalScroll; }
            set { _canVerticalScroll = value; }
        }

        public bool CanHorizontallyScroll
        {
            get { return _canHorizontalScroll; }
            set { _canHorizontalScroll = value; }
        }

        public double ExtentWidth { get { return _extent.Width; } }
        public double ExtentHeight { get { return _extent.Height; } }
        public double ViewportWidth { get { return _viewport.Width; } }
        public double ViewportHeight { get { return _viewport.Height; } }

        public double HorizontalOffset
        {
            get { return _scrollOffset.X; }
            protected set { _scrollOffset.X = value; }
        }

        public double VerticalOffset
        {
            get { return _scrollOffset.Y; }
            protected set { _scrollOffset.Y = value; }
        }

        protected ScrollViewer Owner { get; private set; }

        /// <summary>
        /// This will determine whether the horizontal scroll bar should be shown on this image viewer's scroll viewer.
        /// </summary>
        protected abstract void DetermineScrollBarVisibility();

        /// <summary>
        /// Scroll bar visibility is deferred to Background priority rather than set inside the
        /// ScrollViewer's own assignment.
        /// </summary>
        public ScrollViewer ScrollOwner
        {
            get { return Owner; }
            set
            {
                Owner = value;

                // only update scroll bar visibility on background thread when its safe with the ScrollViewer
                Action determineScrollBarVisibilityDelegate = DetermineScrollBarVisibility;
                Dispatcher.BeginInvoke(determineScrollBarVisibilityDelegate, DispatcherPriority.Background);
            }
        }

        private Point _scrollOffset = new Point(0, 0);
        private bool _canHorizontalScroll = true;
        private bool _canVerticalScroll = true;        
        private Size _extent = new Size(0, 0);
        private Size _viewport = new Size(0, 0);

        /// <summary>
        /// Calls DetermineScrollBarVisibility when resizing is edited. DetermineScrollBarVisibility is overridden by each derived class separately.
        /// </summary>
        private static void _HandleColumnsOrRowsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Assumes the callback is only registered on VirtualizingImageGrid properties, so the
            // cast cannot fail.
            var imageGrid = (VirtualizingImageGrid) d;
            imageGrid.DetermineScrollBarVisibility();
        }

        /// <summary>
        /// Indicates how many image columns are to be displayed in the WPF view.
        /// </summary>
        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set 
            { 
                // Skipping equal values avoids re-running the change callback and the measure,
                // arrange and render invalidations.
                if (value != Columns)
                {
                    SetValue(ColumnsProperty, value);
                }
            }
        }

        /// <summary>
        /// Indicates how many image rows are to be displayed in the WPF view.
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

        public BitmapSource Thumbnail
        {
            get { return (BitmapSource)GetValue(ThumbnailProperty); }
            set { SetValue(ThumbnailProperty, value); }
        }

        public double AspectRatio
        {
            get { return (double)GetValue(AspectRatioProperty); }
            set { SetValue(AspectRatioProperty, value); }
        }

        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(VirtualizingImageGrid));
        private bool _cleanupRequested;

        private const double PIXELS_PER_LINE = 20.0;
        private const double DoubleComparisonThreshold = 1e-9;

        /// <summary>
        /// Both grid dimensions default to 0, so any layout that divides by Rows needs them set
        /// first.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register(
            "Columns", typeof(int), typeof(VirtualizingImageGrid), new FrameworkPropertyMetadata(
                0,
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.AffectsRender,
                _HandleColumnsOrRowsChanged));

        public static readonly DependencyProperty RowsProperty = DependencyProperty.Register(
            "Rows", typeof(int), typeof(VirtualizingImageGrid), new FrameworkPropertyMetadata(
                0,
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.AffectsRender,
                _HandleColumnsOrRowsChanged));

        public static readonly DependencyProperty ThumbnailProperty = DependencyProperty.Register(
            "Thumbnail", typeof(BitmapSource), typeof(VirtualizingImageGrid), new FrameworkPropertyMetadata(
                null,
                FrameworkPropertyMetadataOptions.AffectsRender)
        );

        /// <summary>
        /// Metadata option None: AspectRatio is an output for bindings and triggers no layout.
        /// </summary>
        public static readonly DependencyProperty AspectRatioProperty = DependencyProperty.Register(
            "AspectRatio", typeof(double), typeof(VirtualizingImageGrid), new FrameworkPropertyMetadata(
                1.0,
                FrameworkPropertyMetadataOptions.None)
            );

        #region Abstract Members

        protected abstract override Size MeasureOverride(Size availableSize);
        protected abstract override Size ArrangeOverride(Size finalSize);

        /// <summary>
        /// Returns true if the image at the position that is identified by x and y falls outside of the view.
        /// </summary>
        protected abstract bool IsImageOutOfRange(int x, int y);

        #endregion

        #region ScrollInfo protected members

        protected double WidthOfColumn { get; set; }
        protected double HeightOfRow { get; set; }

        protected TranslateTransform Translation { get; private set; }

        #endregion
    }
}
