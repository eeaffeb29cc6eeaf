// The well renderer base of this plate control; 030 keeps the same class for its own PlateControl2 copy of the control.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Linq;
using System.Globalization;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;


namespace GALRARIX.PlateControl
{
    /// <summary>
    /// Base element for one well on the plate; it draws the well from its own child visuals instead
    /// of a template. A white or black background rectangle, an optional text label at the bottom,
    /// an optional main content visual from a derived class and an optional hatched mask are each
    /// kept in mVisuals. Property callbacks only mark these visuals dirty or drop them, and
    /// ArrangeOverride rebuilds them and places them for the final size. OnRender then draws the
    /// border lines.
    /// </summary>
    public abstract class WellRendererBase : FrameworkElement
    {
        #region dependency properties

        /// <summary>
        /// All ten properties are registered in the static constructor. The metadata flags there
        /// decide which layout pass a change starts: label properties re-measure, selection,
        /// brushes and mask re-arrange and re-render, and BorderThicknessState only re-renders.
        /// </summary>
        public static readonly DependencyProperty IsLabelVisibleProperty;
        public static readonly DependencyProperty IsSelectedProperty;
        public static readonly DependencyProperty LabelProperty;
        public static readonly DependencyProperty LabelFontSizeProperty;
        public static readonly DependencyProperty LabelFontWeightProperty;
        public static readonly DependencyProperty GroupSelectedBrushProperty;
        public static readonly DependencyProperty GroupUnselectedBrushProperty;
        public static readonly DependencyProperty IsMaskedProperty;
        public static readonly DependencyProperty BorderThicknessStateProperty;
        public static readonly DependencyProperty GroupProperty;

        #endregion // dependency properties


        ////////////////////////////////////////////////////////////////////////

        #region member variables

        private bool mLabelVisualIsDirty;
        /// <summary>
        /// Cached label text, rebuilt by _RecreateText. It is null while the label is hidden, empty
        /// or dropped by a label property change. mLabelVisualIsDirty marks it stale after a
        /// selection change, so ArrangeOverride redraws it in the new text colour.
        /// </summary>
        private DrawingVisual mLabelVisual;

        /// <summary>
        /// One stopwatch shared by every renderer, exposed through Watch.
        /// </summary>
        private static Stopwatch mWatch = new Stopwatch();

        /// <summary>
        /// Hatched overlay shown while IsMasked is true. It is drawn at the full arranged size, and
        /// mMaskSize records that size so ArrangeOverride can tell when it must be redrawn.
        /// </summary>
        private DrawingVisual mMaskVisual;
        private DrawingVisual mBackgroundVisual;
        /// <summary>
        /// Scales the 1x1 background rectangle up to the content area on each arrange, so a size
        /// change never needs the background redrawn, only a selection or brush change.
        /// </summary>
        private ScaleTransform mBackgroundTransform;
        private Size mMaskSize;
        /// <summary>
        /// Static frozen resources shared by all wells: white background, grey hatch, the two
        /// text/background brushes and the two border pens.
        /// </summary>
        private static DrawingBrush mHatchBrush;
        private bool mBackgroundVisualIsDirty;
        private static Brush mBackgroundBrush;
        /// <summary>
        /// These brushes serve two roles: label text (white when selected, black otherwise) and,
        /// swapped, the background when no group brush is set. A selected well therefore shows
        /// white text on black, and an unselected one black on white.
        /// </summary>
        protected static Brush SelectedForegroundBrush { get; private set; }
        protected static Brush UnselectedForegroundBrush { get; private set; }
        protected static Pen mSelectedBorderPen;
        protected static Pen mUnselectedBorderPen;

        /// <summary>
        /// Width of every border line and the factor that turns BorderThicknessState sides into the
        /// space ArrangeOverride keeps free at the right and bottom.
        /// </summary>
        protected const double BorderThickness = 1;

        #endregion // member variables


        ////////////////////////////////////////////////////////////////////////

        #region initialization

        static WellRendererBase()
        {
            // Label visibility, text, size and weight all share OnLabelRelatedPropertyChanged,
            // which discards the label visual; the measure flags make the layout pass that
            // rebuilds it run.
            IsLabelVisibleProperty = DependencyProperty.Register(
                nameof(IsLabelVisible), typeof(bool), typeof(WellRendererBase),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsParentMeasure,
                    OnLabelRelatedPropertyChanged));

            // Selection changes colours only, so it asks for arrange and render rather than
            // measure; OnIsSelectedPropertyChanged marks label and background dirty for the next
            // arrange.
            IsSelectedProperty = DependencyProperty.Register(
                nameof(IsSelected), typeof(bool), typeof(WellRendererBase),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.AffectsArrange | 
                    FrameworkPropertyMetadataOptions.AffectsParentArrange |
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnIsSelectedPropertyChanged));

            LabelProperty = DependencyProperty.Register(
                nameof(Label), typeof(string), typeof(WellRendererBase),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | 
                    FrameworkPropertyMetadataOptions.AffectsParentMeasure,
                    OnLabelRelatedPropertyChanged));

            LabelFontSizeProperty = DependencyProperty.Register(
                nameof(LabelFontSize), typeof(double), typeof(WellRendererBase),
                new FrameworkPropertyMetadata(10.0, 
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsParentMeasure,
                    OnLabelRelatedPropertyChanged));

            LabelFontWeightProperty = DependencyProperty.Register(
                nameof(LabelFontWeight), typeof(FontWeight), typeof(WellRendererBase),
                new FrameworkPropertyMetadata(FontWeights.Bold,
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsParentMeasure,
                    OnLabelRelatedPropertyChanged));

            GroupSelectedBrushProperty = DependencyProperty.Register(
                nameof(GroupSelectedBrush), typeof(Brush), typeof(WellRendererBase),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.AffectsArrange | 
                    FrameworkPropertyMetadataOptions.AffectsParentArrange |
                     FrameworkPropertyMetadataOptions.AffectsRender,
                     OnGroupSelectedBrushChanged));

            GroupUnselectedBrushProperty = DependencyProperty.Register(
                nameof(GroupUnselectedBrush), typeof(Brush), typeof(WellRendererBase),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.AffectsArrange | 
                    FrameworkPropertyMetadataOptions.AffectsParentArrange |
                     FrameworkPropertyMetadataOptions.AffectsRender,
                    OnGroupUnselectedBrushChanged));

            IsMaskedProperty = DependencyProperty.Register(
                nameof(IsMasked), typeof(bool), typeof(WellRendererBase),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.AffectsArrange |
                    FrameworkPropertyMetadataOptions.AffectsParentArrange |
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    OnIsMaskedChanged));

            // Default is 0.5 on every side. With BorderThickness 1 that keeps half a unit free at
            // the right and bottom, and the positive sides make OnRender draw all four lines.
            BorderThicknessStateProperty = DependencyProperty.Register(
                nameof(BorderThicknessState), typeof(Thickness), 
                typeof(WellRendererBase),
                new FrameworkPropertyMetadata(new Thickness(BorderThickness / 2), 
                    FrameworkPropertyMetadataOptions.AffectsRender));

            // Group has no layout flags; its callback only asks the parent plate to refresh group
            // labels.
            GroupProperty = DependencyProperty.Register(
                nameof(Group), typeof(PlateControlGroup), typeof(WellRendererBase),
                new FrameworkPropertyMetadata(null, OnGroupChanged));

            // Gives the element its own default style key and turns on device pixel snapping by
            // default, so the thin border lines fall on whole pixels.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WellRendererBase),
                   new FrameworkPropertyMetadata(typeof(WellRendererBase)));
            SnapsToDevicePixelsProperty.OverrideMetadata(typeof(WellRendererBase),
                   new FrameworkPropertyMetadata(true));

            // create cached resources
            mBackgroundBrush = new SolidColorBrush(Colors.White);
            // Frozen so a single instance can be shared by every well without change tracking and
            // can be used from any thread.
            mBackgroundBrush.Freeze();

            var brush = new SolidColorBrush(Colors.Gray);
            brush.Freeze();
            var pen = new Pen(brush, BorderThickness);
            pen.Freeze();
            // One diagonal from the top-left to the bottom-right corner of a 10x10 cell; the same
            // grey brush and 1-wide pen stroke it.
            var hatchGeometry = Geometry.Parse("M 0,0 L 10,10");
            hatchGeometry.Freeze();
            var hatchGeometryDrawing = new GeometryDrawing(brush, pen, hatchGeometry);
            hatchGeometryDrawing.Freeze();
            // Viewbox and viewport both in absolute units and tiled, so the diagonal repeats every
            // 10 units whatever the well size: a 40x40 mask shows four cells across and four down.
            mHatchBrush = new DrawingBrush(hatchGeometryDrawing)
            {
                TileMode = TileMode.Tile,
                Viewport = new Rect(0, 0, 10, 10),
                ViewportUnits = BrushMappingMode.Absolute,
                Viewbox = new Rect(0, 0, 10, 10),
                ViewboxUnits = BrushMappingMode.Absolute,
            };
            mHatchBrush.Freeze();

            SelectedForegroundBrush = new SolidColorBrush(Colors.White);
            SelectedForegroundBrush.Freeze();
            UnselectedForegroundBrush = new SolidColorBrush(Colors.Black);
            UnselectedForegroundBrush.Freeze();

            // create border pens
            var gray = new SolidColorBrush(Colors.LightGray);
            gray.Freeze();
            // A selected well gets light grey border lines, an unselected one black, as chosen in
            // OnRender.
            mSelectedBorderPen = new Pen(gray, BorderThickness);
            mSelectedBorderPen.Freeze();

            var black = new SolidColorBrush(Colors.Black);
            black.Freeze();
            mUnselectedBorderPen = new Pen(black, BorderThickness);
            mUnselectedBorderPen.Freeze();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Initializes a new WellRendererBase.
        /// </summary>
        protected WellRendererBase()
        {
            // The list must exist before _RecreateBackground, which inserts the background at
            // index 0; from then on the list is never empty, which lets later visuals be inserted
            // at index 1.
            mVisuals = new List<Visual>();
            mBackgroundTransform = new ScaleTransform();
            // Calls the private method directly, not the virtual hook, so no derived override runs
            // before the derived constructor has.
            _RecreateBackground();
        }

        #endregion // initialization


        ////////////////////////////////////////////////////////////////////////

        #region virtual methods

        ///////////////////////////////////////////////// RecreateBackground

        protected virtual void RecreateBackground()
        {
            // Derived classes may override to draw their own background; ArrangeOverride calls
            // this whenever mBackgroundVisualIsDirty is set.
            _RecreateBackground();
        }

        #endregion // virtual methods


        ////////////////////////////////////////////////////////////////////////

        #region private methods

        ///////////////////////////////////////////////// _RecreateBackground

        private void _RecreateBackground()
        {
            // Cleared first, so the background counts as current until the next selection or group
            // brush change marks it dirty again.
            mBackgroundVisualIsDirty = false;

            // remove existing visuals
            if (mBackgroundVisual != null)
            {
                // The old visual leaves the logical tree, the visual tree and mVisuals together,
                // keeping VisualChildrenCount in step with the children actually attached.
                this.RemoveLogicalChild(mBackgroundVisual);
                this.RemoveVisualChild(mBackgroundVisual);
                mVisuals.Remove(mBackgroundVisual);
            }

            // create new visual

            mBackgroundVisual = new DrawingVisual();
            var dc = mBackgroundVisual.RenderOpen();
            Brush brush;
            // Only GroupSelectedBrush decides between the two schemes. Without it the background
            // uses the swapped foreground brushes (black when selected, white when not); with it,
            // the group brush for the current selection state is used.
            if (this.GroupSelectedBrush == null)
            {
                brush = IsSelected ? UnselectedForegroundBrush : SelectedForegroundBrush;
            }
            else
            {
                brush = IsSelected ? GroupSelectedBrush : GroupUnselectedBrush;
            }
            // Drawn as a unit square with no pen; mBackgroundTransform stretches it to the content
            // size, e.g. 39.5 by 39.5 for a 40x40 well with default borders.
            dc.DrawRectangle(brush, null, new Rect(0, 0, 1, 1));
            dc.Close();
            mBackgroundVisual.Transform = mBackgroundTransform;
            this.AddLogicalChild(mBackgroundVisual);
            this.AddVisualChild(mBackgroundVisual);
            // Index 0 is the bottom of the z-order, so the label, content and mask all paint over
            // the background.
            mVisuals.Insert(0, mBackgroundVisual);
        }


        #endregion // private methods


        ////////////////////////////////////////////////////////////////////////

        #region properties

        #region MainContentVisual

        /// <summary>
        /// Gets/sets the main content visual.
        /// </summary>
        private DrawingVisual _mainContentVisual;
        protected DrawingVisual MainContentVisual
        {
            get
            {
                return _mainContentVisual;
            }
            set
            {
                // Assigning the visual already set does nothing; otherwise the old one is detached
                // from both trees and the list before the new one is attached.
                if (_mainContentVisual != value)
                {
                    if (_mainContentVisual != null)
                    {
                        RemoveLogicalChild(_mainContentVisual);
                        this.RemoveVisualChild(_mainContentVisual);
                        mVisuals.Remove(_mainContentVisual);
                        _mainContentVisual = null;
                    }

                    _mainContentVisual = value;

                    if (_mainContentVisual != null)
                    {
                        this.AddLogicalChild(_mainContentVisual);
                        this.AddVisualChild(_mainContentVisual);
                        // Index 1 sits just above the background. A label inserted later at index
                        // 1 lands below this content, and this content set later lands below the
                        // label.
                        mVisuals.Insert(1, _mainContentVisual);
                    }
                }
            }
        }

        #endregion // MainContentVisual

        public static Stopwatch Watch
        {
            get {return mWatch;}
        }

        protected double LabelHeight
        {
            get 
            {
                // A hidden label takes no space, so ArrangeOverride places nothing and derived
                // layouts keep the full height.
                if (IsLabelVisible == false)
                {
                    return 0;
                }

              

                // The cache is static and holds one font size. Wells that share a size reuse it,
                // while a well with another size recomputes and overwrites it for all.
                if (labelHeightCache > 0 && LabelFontSize == labelHeightCacheFontSize)
                {
                    return labelHeightCache;
                }

                var text = new
                    FormattedText
                    (
                    "I",
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface("Calibri"),
                    LabelFontSize,
                    new SolidColorBrush(Colors.White)
                    );


                // Two units of padding are added: a text height of h becomes h + 2, and that is
                // the band the label takes at the bottom of the content area.
                labelHeightCache = text.Height + 2;
                labelHeightCacheFontSize = LabelFontSize;
                return labelHeightCache;
            }
        }



        #endregion // properties

        private void OnLabelRelatedPropertyChanged()
        {
            // The flag plus the dropped visual make the next ArrangeOverride rebuild the label
            // from the current text, font size, weight and visibility.
            mLabelVisualIsDirty = true;
            if (mLabelVisual != null)
            {
                this.RemoveLogicalChild(mLabelVisual);
                this.RemoveVisualChild(mLabelVisual);
                mVisuals.Remove(mLabelVisual);
                mLabelVisual = null;
            }
            // Label changes can change the size the well needs, so a new measure pass is requested
            // rather than only an arrange.
            this.InvalidateMeasure();
        }



        ////////////////////////////////////////////////////////////////////////

        #region override methods

        ///////////////////////////////////////////////// OnArrangeOverride

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Content excludes the right and bottom border share: with finalSize 40x40 and the
            // default 0.5 thickness, content is 39.5 by 39.5.
            var contentWidth = finalSize.Width - BorderThickness * BorderThicknessState.Right;
            var contentHeight = finalSize.Height - BorderThickness*BorderThicknessState.Bottom;

            if (IsLabelVisible)
            {

                ///--- create the label visual cache if not yet made, or it's dirty
                ///
                if (mLabelVisualIsDirty || mLabelVisual == null)
                {
                    if (string.IsNullOrEmpty(Label) == false)
                    {
                        // An empty or null label leaves mLabelVisual null, so the placement step
                        // below is skipped. The width passed becomes the label's maximum text
                        // width.
                        _RecreateText(new Size(contentWidth, LabelHeight));
                    }
                }

                if (mLabelVisual != null)
                {
                    // A freshly built label has no transform yet and gets one here; a kept label
                    // just has its transform moved. Y = content height minus LabelHeight pins the
                    // label's band to the bottom of the content area.
                    var transform = mLabelVisual.Transform as TranslateTransform;
                    if (transform == null)
                    {
                        mLabelVisual.Transform = new TranslateTransform(0, contentHeight - LabelHeight);
                    }
                    else
                    {
                        transform.Y = contentHeight - LabelHeight;
                    }
                }
            }

            ///--- create the background visual cache if not yet made, or it's dirty
            ///
            if (mBackgroundVisualIsDirty)
            {
                // Goes through the virtual hook so a derived background is rebuilt in its place.
                RecreateBackground();
            }

            // Runs on every arrange, so the background follows size changes without being redrawn.
            mBackgroundTransform.ScaleX = contentWidth;
            mBackgroundTransform.ScaleY = contentHeight;


            if (IsMasked)
            {
                // The mask is drawn at the full final size, borders included. It is rebuilt on the
                // first arrange after masking and whenever either dimension changes by more than
                // double.Epsilon.
                if (mMaskVisual == null)
                {
                    _RecreateMask(finalSize);
                }
                else
                {
                    if (Math.Abs(finalSize.Width - mMaskSize.Width) > double.Epsilon
                        || Math.Abs(finalSize.Height - mMaskSize.Height) > double.Epsilon)
                    {
                        _RecreateMask(finalSize);
                    }
                }
            }

            return finalSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Left and top lines sit half a unit outside the element, so clipping is turned off to
            // keep them visible.
            this.ClipToBounds = false;
            var width = this.RenderSize.Width;
            var height = this.RenderSize.Height;

            // Selection chooses the pen colour for all four sides.
            var borderPen = IsSelected ? mSelectedBorderPen : mUnselectedBorderPen;
            var t = this.BorderThicknessState;

            // A side is drawn whenever its BorderThicknessState value is positive; the magnitude
            // only affects the content area in ArrangeOverride. Right and bottom lines are centred
            // half a unit inside the edge.
            if (t.Right > 0)
            {
                drawingContext.DrawLine(borderPen, new Point(width - BorderThickness / 2, 0), new Point(width - BorderThickness / 2, height));
            }
            if (t.Bottom > 0)
            {
                drawingContext.DrawLine(borderPen, new Point(0, height - BorderThickness / 2), new Point(width, height - BorderThickness / 2));
            }
            if (t.Left > 0)
            {
                // Left and top lines are centred half a unit outside the edge, so a neighbouring
                // well's right or bottom line can overlap them.
                drawingContext.DrawLine(borderPen, new Point(0 - BorderThickness / 2, 0), new Point(0 - BorderThickness / 2, height));
            }
            if (t.Top > 0)
            {
                drawingContext.DrawLine(borderPen, new Point(0, 0 - BorderThickness / 2), new Point(width, 0 - BorderThickness / 2));
            }
        }

        #endregion // override methods


        ////////////////////////////////////////////////////////////////////////

        #region private methods

        ///////////////////////////////////////////////// _RecreateMask

        /// <summary>
        /// Create the masking visual.
        /// </summary>
        private void _RecreateMask(Size size)
        {
            // Any old mask is always removed first, so calling this while IsMasked is false just
            // clears the overlay.
            if (mMaskVisual != null)
            {
                this.RemoveLogicalChild(mMaskVisual);
                this.RemoveVisualChild(mMaskVisual);
                mVisuals.Remove(mMaskVisual);
                mMaskVisual = null;
            }

            if (IsMasked)
            {
                mMaskSize = new Size(size.Width, size.Height);
                mMaskVisual = new DrawingVisual();
                var dc = mMaskVisual.RenderOpen();
                // A single rectangle filled with the tiled hatch brush; the brush's absolute
                // 10-unit tiles keep the stripe spacing fixed at any size.
                dc.DrawRectangle(mHatchBrush, null, new Rect(0, 0, mMaskSize.Width, 
                    mMaskSize.Height));
                dc.Close();

                this.AddLogicalChild(mMaskVisual);
                this.AddVisualChild(mMaskVisual);
                // Appended to the end, so the mask is drawn over background, content and label.
                mVisuals.Add(mMaskVisual);
            }
        }

        #endregion // private methods


        ////////////////////////////////////////////////////////////////////////

        #region virtual methods

        /// <summary>
        /// How many child visuals the element has.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return mVisuals.Count;
            }
        }

        ///////////////////////////////////////////////// GetVisualChild

        protected override Visual GetVisualChild(int index)
        {
            // Indexes past the end give null rather than an exception.
            if (mVisuals.Count == 0 || mVisuals.Count <= index)
            {
                return null;
            }
            return mVisuals[index];
        }

        #endregion // virtual methods


        ////////////////////////////////////////////////////////////////////////

        #region private methods

        ///////////////////////////////////////////////// _RecreateText

        private void _RecreateText(Size finalLabelSize)
        {
            // Cleared before rebuilding so ArrangeOverride only rebuilds again after a new
            // selection change.
            mLabelVisualIsDirty = false;
            if (mLabelVisual != null)
            {
                this.RemoveLogicalChild(mLabelVisual);
                this.RemoveVisualChild(mLabelVisual);
                mVisuals.Remove(mLabelVisual);
                mLabelVisual = null;
            }

            ///--------------------------------------------------
            if (IsLabelVisible && string.IsNullOrEmpty(Label) == false)
            {
                // Checked again here because this method can run when only the dirty flag is set;
                // a hidden or empty label ends with no label visual.
                mLabelVisual = new DrawingVisual();
                var dc = mLabelVisual.RenderOpen();
                // Text colour follows selection, the reverse of the default background colours.
                var brush = IsSelected ? SelectedForegroundBrush : UnselectedForegroundBrush;
                var text = new
                    FormattedText
                    (
                    Label,
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface("Calibri"),
                    LabelFontSize,
                    brush
                    );
                // Size and weight are applied to the whole text, since only size goes into the
                // constructor and weight is added here.
                text.SetFontSize(LabelFontSize);
                text.SetFontWeight(LabelFontWeight);
                text.TextAlignment = TextAlignment.Center;
                text.Trimming = TextTrimming.CharacterEllipsis;
                // Limits the line to the content width; with centre alignment and character
                // ellipsis, a label too long for, say, 39.5 units is cut short and ended with an
                // ellipsis.
                text.MaxTextWidth = finalLabelSize.Width;
                dc.DrawText(text, new Point(0, 0));
                dc.Close();

                this.AddLogicalChild(mLabelVisual);
                this.AddVisualChild(mLabelVisual);
                // Placed just above the background, so any main content visual already at index 1
                // moves up and draws over the label.
                mVisuals.Insert(1, mLabelVisual);
            }
        }

        private static void OnLabelRelatedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            ((WellRendererBase)d).OnLabelRelatedPropertyChanged();
        }



        // CLR managed wrappers
        public bool IsLabelVisible
        {
            get {return (bool) GetValue(IsLabelVisibleProperty);}
            set {SetValue(IsLabelVisibleProperty, value);}
        }

        private static void OnIsSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var w = (WellRendererBase) d;
            var isSelected = (bool) e.NewValue;
            // OnSelectionChanged runs only on a real change of the value.
            if ((bool) e.OldValue != isSelected)
            {
                w.OnSelectionChanged();
            }
        }

        internal PlateControl ParentPlate
        {
            // The renderer's visual parent is treated as the item container; the result is null
            // when that container does not belong to a PlateControl.
            get { return ItemsControl.ItemsControlFromItemContainer(VisualParent) as PlateControl; }
        }

        protected virtual void OnSelectionChanged()
        {
            // Both label text colour and background colour depend on selection, so both are marked
            // stale; the arrange pass rebuilds them.
            mLabelVisualIsDirty = true;
            mBackgroundVisualIsDirty = true;
            this.InvalidateArrange();
        }



        // CLR managed wrappers
        public bool IsSelected
        {
            get {return (bool) GetValue(IsSelectedProperty);}
            set {SetValue(IsSelectedProperty, value);}
        }

        // CLR managed wrappers
        public string Label
        {
            get {return (string) GetValue(LabelProperty);}
            set {SetValue(LabelProperty, value);}
        }

        // CLR managed wrappers
        public double LabelFontSize
        {
            get {return (double) GetValue(LabelFontSizeProperty);}
            set {SetValue(LabelFontSizeProperty, value);}
        }

        public FontWeight LabelFontWeight
        {
            get {return (FontWeight) GetValue(LabelFontWeightProperty);}
            set {SetValue(LabelFontWeightProperty, value);}
        }

        private static void OnGroupSelectedBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            ((WellRendererBase)d).OnGroupSelectedBrushChanged();
        }

        private void OnGroupSelectedBrushChanged()
        {
            // Marks the background for rebuilding with the new group brush on the next arrange.
            mBackgroundVisualIsDirty = true;
            this.InvalidateArrange();
        }
        // CLR managed wrappers
        public Brush GroupSelectedBrush
        {
            get {return (Brush) GetValue(GroupSelectedBrushProperty);}
            set {SetValue(GroupSelectedBrushProperty, value);}
        }


        private static void OnGroupUnselectedBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            ((WellRendererBase)d).OnGroupUnselectedBrushChanged();

        }

        private void OnGroupUnselectedBrushChanged()
        {
            // Same as the selected brush: the background is rebuilt on the next arrange.
            mBackgroundVisualIsDirty = true;
            this.InvalidateArrange();
        }

        // CLR managed wrappers
        public Brush GroupUnselectedBrush
        {
            get {return (Brush) GetValue(GroupUnselectedBrushProperty);}
            set {SetValue(GroupUnselectedBrushProperty, value);}
        }

        // CLR managed wrappers
        public bool IsMasked
        {
            get {return (bool) GetValue(IsMaskedProperty);}
            set {SetValue(IsMaskedProperty, value);}
        }

        private static void OnIsMaskedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var w = (WellRendererBase)d;
            var oldIsMasked = (bool)e.OldValue;
            // The new value is read back through the property rather than from the event
            // arguments.
            var newIsMasked = w.IsMasked;

            w.OnIsMaskedChanged(oldIsMasked, newIsMasked);
        }

        protected virtual void OnIsMaskedChanged(bool oldIsMasked, bool newIsMasked)
        {
            // The mask is dropped on every change; ArrangeOverride recreates it only if IsMasked
            // is still true.
            if (mMaskVisual != null)
            {
                this.RemoveLogicalChild(mMaskVisual);
                this.RemoveVisualChild(mMaskVisual);
                mVisuals.Remove(mMaskVisual);
                mMaskVisual = null;
            }
            this.InvalidateMeasure();
        }

        // CLR managed wrappers
        public Thickness BorderThicknessState
        {
            get {return (Thickness) GetValue(BorderThicknessStateProperty);}
            set {SetValue(BorderThicknessStateProperty, value);}
        }


        // CLR managed wrappers
        public PlateControlGroup Group
        {
            get {return (PlateControlGroup) GetValue(GroupProperty);}
            set {SetValue(GroupProperty, value);}
        }

        private static void OnGroupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var w = (WellRendererBase)d;
            var oldGroup = (PlateControlGroup)e.OldValue;
            var newGroup = w.Group;

            w.OnGroupChanged(oldGroup, newGroup);
        }


        protected virtual void OnGroupChanged(PlateControlGroup oldGroup, PlateControlGroup newGroup)
        {
            var plate = ParentPlate;
            // The plate is told only when it is showing group labels; without a parent plate
            // nothing happens.
            if (plate != null && plate.IsShowingGroupLabels)
            {
                plate.NotifyGroupChanged();
            }
        }



        /// <summary>
        /// Child visuals in drawing order, lowest first. VisualChildrenCount and GetVisualChild
        /// serve WPF straight from this list, so every add or remove of a child visual must also
        /// update it.
        /// </summary>
        private List<Visual> mVisuals;

        // caches for label height (circular well)
        private static double labelHeightCache = 0;
        /// <summary>
        /// Font size that labelHeightCache was measured for. Both start at 0, so the first
        /// LabelHeight call always measures.
        /// </summary>
        private static double labelHeightCacheFontSize = 0;
        #endregion // private methods

    }
}
