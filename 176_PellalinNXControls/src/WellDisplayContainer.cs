namespace Pellalin.NX.Controls
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Controls.Primitives;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Container that zooms, pans and scrolls the well display.
    /// </summary>
    public partial class WellDisplayContainer : System.Windows.Controls.UserControl, IScrollInfo
    {

        #region Private constants

        /// <summary>
        /// The mouse wheel zoom sensitivity
        /// </summary>
        private const double _mouseWheelZoomSensitivity = 1000;

        /// <summary>
        /// The zoom adjust value
        /// </summary>
        private const double _zoomAdjustValue = .1;

        #endregion

        #region Private fields

        private double _effectiveGridWidth;

        private double _effectiveGridHeight;

        private ScrollViewer _viewer;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WellDisplayContainer"/> class.
        /// </summary>
        public WellDisplayContainer()
        {
            PreviewMouseWheel += _PreviewMouseWheelEventHandler;
            GridEffectiveSizeChanged += _HandleGridEffectiveSizeChanged;
            Loaded += _HandleControlLoaded; 
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Handles the grid effective size is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void _HandleGridEffectiveSizeChanged(object sender, RoutedEventArgs e)
        {
            // Only these event args carry a size; other args raised on this event are ignored.
            var gridSizeChangedEventArgs= e as GridEffectiveSizeChangedEventArgs;
            if (gridSizeChangedEventArgs != null)
            {
                _effectiveGridHeight = gridSizeChangedEventArgs.EffectiveHeight;
                _effectiveGridWidth = gridSizeChangedEventArgs.EffectiveWidth;
                _HandleSourcePixelsSizeChanged();
            }
        }

        /// <summary>
        /// Handles the <see cref="E:PreviewMouseWheel" /> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseWheelEventArgs"/> instance containing the event data.</param>
        private void _PreviewMouseWheelEventHandler(object sender, MouseWheelEventArgs e)
        {
            // Exponential in the wheel delta, so equal wheel steps give equal zoom ratios. A
            // standard notch of 120 gives a factor of exp(0.12), about 1.127; -120 gives about
            // 0.887.
            double newZoom = Zoom*Math.Exp(e.Delta/_mouseWheelZoomSensitivity);
            var wellGridDisplay = e.OriginalSource as TilingUniformGrid;
            // Only apply mousewheel zooming if TilingUniformGrid is the source. 
            if (wellGridDisplay != null)
            {
                // A wheel zoom moves the view by hand, so any pinned centre pixel is dropped;
                // otherwise the next size change would snap back to it.
                _InvalidateDesiredCenterPixel();
                var pos = e.GetPosition(wellGridDisplay);
                _SetZoom(newZoom, pos);
            }
        }

        /// <summary>
        /// Sets the zoom.
        /// </summary>
        /// <param name="newZoom">The new zoom.</param>
        /// <param name="newCenterPosition">The new center position.</param>
        private void _SetZoom(double newZoom, Point newCenterPosition)
        {
            double coercedZoom = _CoerceZoom(newZoom);

            double tempZoom = Zoom;
            // Uses the coerced value so that the ratio applied to Scroll and Pan matches the zoom
            // that really took effect. At a limit the ratio is 1 and the view does not move.
            Zoom = coercedZoom;
            // Keeps the content point under newCenterPosition fixed on screen: the offset from the
            // view centre grows by the zoom factor, so Scroll moves by -(factor - 1) times that
            // offset. Zoom must already be set so that coercion of Scroll and Pan uses the new
            // extent.
            Scroll += -(coercedZoom/tempZoom - 1)*(newCenterPosition.Y - (Scroll + (ActualHeight/2)));
            Pan += -(coercedZoom/tempZoom - 1)*(newCenterPosition.X - (Pan + (ActualWidth/2)));

            InvalidateVisual();
            InvalidateArrange();
        }

        /// <summary>
        /// Increases the zoom.
        /// </summary>
        public void IncreaseZoom(Point centerPosition)
        {
            // Zooms in by a factor of 1.1. This is not the inverse of DecreaseZoom's 0.8, so one
            // step in and one step out ends at 0.88 of the start.
            _SetZoom(Zoom*1.1,centerPosition);
        }

        /// <summary>
        /// Decreases the zoom.
        /// </summary>
        public void DecreaseZoom(Point centerPosition)
        {
            _SetZoom(Zoom*.8, centerPosition);
        }

        #endregion

        #region Dependency Properties and propties

        /// <summary>
        /// Identifies the Zoom attached property.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.RegisterAttached("Zoom", typeof (double), typeof (WellDisplayContainer), 
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsMeasure | 
                FrameworkPropertyMetadataOptions.AffectsArrange | 
                FrameworkPropertyMetadataOptions.AffectsRender |
                FrameworkPropertyMetadataOptions.Inherits | 
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            _HandleZoomChanged, _CoerceZoom));

        /// <summary>
        /// Identifies the AspectRatio attached property.
        /// </summary>
        public static readonly DependencyProperty AspectRatioProperty =
            DependencyProperty.RegisterAttached("AspectRatio", typeof (double), typeof (WellDisplayContainer),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.AffectsRender | 
                FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Identifies the SourceToScreenPixelRatio attached property.
        /// </summary>
        public static readonly DependencyProperty SourceToScreenPixelRatioProperty =
            DependencyProperty.RegisterAttached("SourceToScreenPixelRatio", typeof (double), typeof (WellDisplayContainer),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsArrange | 
                FrameworkPropertyMetadataOptions.AffectsRender | 
                FrameworkPropertyMetadataOptions.Inherits |
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Identifies the SourcePixelsWidth dependency property.
        /// </summary>
        public static readonly DependencyProperty SourcePixelsWidthProperty =
            DependencyProperty.Register("SourcePixelsWidth", typeof (double), typeof (WellDisplayContainer),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsArrange | 
                FrameworkPropertyMetadataOptions.AffectsRender,
            _HandleSourcePixelsSizeChanged));

        /// <summary>
        /// Identifies the SourcePixelsHeight dependency property.
        /// </summary>
        public static readonly DependencyProperty SourcePixelsHeightProperty =
            DependencyProperty.Register("SourcePixelsHeight", typeof (double), typeof (WellDisplayContainer),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsArrange |
                FrameworkPropertyMetadataOptions.AffectsRender |
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, 
            _HandleSourcePixelsSizeChanged));

        /// <summary>
        /// Identifies the Pan attached property.
        /// </summary>
        public static readonly DependencyProperty PanProperty =
            DependencyProperty.RegisterAttached("Pan", typeof (double), typeof (WellDisplayContainer),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender |
                FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                _HandlePanChanged, _CoercePan));

        /// <summary>
        /// Identifies the Scroll attached property.
        /// </summary>
        public static readonly DependencyProperty ScrollProperty =
             DependencyProperty.RegisterAttached("Scroll", typeof(double), typeof(WellDisplayContainer), new FrameworkPropertyMetadata(0.0,
            FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender |
            FrameworkPropertyMetadataOptions.Inherits |
            FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            _HandleScrollChanged, _CoerceScroll));

        /// <summary>
        /// Identifies the DesiredCenterPixelX dependency property.
        /// </summary>
        public static readonly DependencyProperty DesiredCenterPixelXProperty =
            DependencyProperty.Register("DesiredCenterPixelX", typeof(double), typeof(WellDisplayContainer),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Gets or sets the source pixel X coordinate to keep centered.
        /// </summary>
        public double DesiredCenterPixelX
        {
            get { return (double)GetValue(DesiredCenterPixelXProperty); }
            set { SetValue(DesiredCenterPixelXProperty, value); }
        }

        /// <summary>
        /// Identifies the DesiredCenterPixelY dependency property.
        /// </summary>
        public static readonly DependencyProperty DesiredCenterPixelYProperty =
            DependencyProperty.Register("DesiredCenterPixelY", typeof(double), typeof(WellDisplayContainer),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Gets or sets the source pixel Y coordinate to keep centered.
        /// </summary>
        public double DesiredCenterPixelY
        {
            get { return (double)GetValue(DesiredCenterPixelYProperty); }
            set { SetValue(DesiredCenterPixelYProperty, value); }
        }

        /// <summary>
        /// NaN means no pixel is pinned. Every manual pan, scroll or wheel zoom clears the pin.
        /// </summary>
        private void _InvalidateDesiredCenterPixel()
        {
            DesiredCenterPixelX = double.NaN;
            DesiredCenterPixelY = double.NaN;
        }

        /// <summary>
        /// Gets or sets the width of the source pixels.
        /// </summary>
        /// <value>The width of the source pixels.</value>
        public double SourcePixelsWidth
        {
            get { return (double)GetValue(SourcePixelsWidthProperty); }
            set { SetValue(SourcePixelsWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the height of the source pixels.
        /// </summary>
        /// <value>The height of the source pixels.</value>
        public double SourcePixelsHeight
        {
            get { return (double)GetValue(SourcePixelsHeightProperty); }
            set { SetValue(SourcePixelsHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the zoom.
        /// </summary>
        /// <value>The zoom.</value>
        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set
            {
                SetValue(ZoomProperty, value);

                // Scrollbars are shown only above zoom 1. This runs only through the CLR setter,
                // not through bindings or SetValue.
                _SetScrollBarVisibility();
            }
        }

        /// <summary>
        /// Gets or sets the source to screen pixel ratio.
        /// </summary>
        /// <value>The source to screen pixel ratio.</value>
        public double SourceToScreenPixelRatio
        {
            get { return (double)GetValue(SourceToScreenPixelRatioProperty); }
            set { SetValue(SourceToScreenPixelRatioProperty, value); }
        }

        /// <summary>
        /// Gets or sets the aspect ratio.
        /// </summary>
        /// <value>The aspect ratio.</value>
        public double AspectRatio
        {
            get { return (double)GetValue(AspectRatioProperty); }
            set { SetValue(AspectRatioProperty, value); }
        }

        /// <summary>
        /// Gets or sets the pan.
        /// </summary>
        /// <value>The pan.</value>
        public double Pan
        {
            get { return (double)GetValue(PanProperty); }
            set { SetValue(PanProperty, value); }
        }

        /// <summary>
        /// Gets or sets the scroll.
        /// </summary>
        /// <value>The scroll.</value>
        public double Scroll
        {
            get { return (double)GetValue(ScrollProperty); }
            set { SetValue(ScrollProperty, value); }
        }

        /// <summary>
        /// Sets the zoom.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">The value.</param>
        public static void SetZoom(DependencyObject element, double value)
        {
            element.SetValue(ZoomProperty, value);
        }

        /// <summary>
        /// Gets the zoom.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The zoom of the element.</returns>
        public static double GetZoom(DependencyObject element)
        {
            return (double)element.GetValue(ZoomProperty);
        }

        /// <summary>
        /// Identifies the MinimumZoom dependency property.
        /// </summary>
        public static readonly DependencyProperty MinimumZoomProperty =
            DependencyProperty.Register("MinimumZoom", typeof(double), typeof(WellDisplayContainer), new FrameworkPropertyMetadata(1.0));

        /// <summary>
        /// Identifies the MaximumZoom dependency property.
        /// </summary>
        public static readonly DependencyProperty MaximumZoomProperty =
            DependencyProperty.Register("MaximumZoom", typeof(double), typeof(WellDisplayContainer), new FrameworkPropertyMetadata(10000.0));

        /// <summary>
        /// Gets or sets the minimum zoom.
        /// </summary>
        /// <value>The minimum zoom.</value>
        public double MinimumZoom
        {
            get { return (double)GetValue(MinimumZoomProperty); }
            set { SetValue(MinimumZoomProperty, value); }
        }

        /// <summary>
        /// Gets or sets the maximum zoom.
        /// </summary>
        /// <value>The maximum zoom.</value>
        public double MaximumZoom
        {
            get { return (double)GetValue(MaximumZoomProperty); }
            set { SetValue(MaximumZoomProperty, value); }
        }

        /// <summary>
        /// Identifies the GridEffectiveSizeChanged routed event.
        /// </summary>
        public static readonly RoutedEvent GridEffectiveSizeChangedEvent =
            EventManager.RegisterRoutedEvent("GridEffectiveSizeChanged", RoutingStrategy.Bubble,
            typeof(RoutedEventHandler), typeof(WellDisplayContainer));

        /// <summary>
        /// Occurs when [grid effective size changed].
        /// </summary>
        public event RoutedEventHandler GridEffectiveSizeChanged
        {
            add { AddHandler(GridEffectiveSizeChangedEvent, value); }
            remove { RemoveHandler(GridEffectiveSizeChangedEvent, value); }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Handles the zoom changed.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void _HandleZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var displayContainer = d as WellDisplayContainer;
            if (displayContainer != null)
            {
                var zoom = displayContainer.Zoom;
                // Re-coerces after a change, because MinimumZoom and MaximumZoom carry no change
                // callback of their own. Setting Zoom from here also updates scrollbar visibility.
                displayContainer.Zoom = displayContainer._CoerceZoom(zoom);
                // Extent and offsets depend on Zoom, so the ScrollViewer has to re-read them.
                displayContainer._NotifyScrollInfoChanged();
            }
        }

        /// <summary>
        /// Handles the source pixels size is changed.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The e.</param>
        private static void _HandleSourcePixelsSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var displayContainer = d as WellDisplayContainer;
            if (displayContainer != null)
            {
                displayContainer._HandleSourcePixelsSizeChanged();
            }
        }


        /// <summary>
        /// Handles the source pixels size is changed.
        /// </summary>
        private void _HandleSourcePixelsSizeChanged()
        {
            // Does nothing until both the source size and the grid size are known and positive.
            // This avoids a zero or infinite ratio.
            if (SourcePixelsHeight > 0
                && SourcePixelsWidth > 0
                && _effectiveGridWidth > 0
                && _effectiveGridHeight > 0)
            {
                // store current values
                var lastRatio = SourceToScreenPixelRatio;
                var lastPan = Pan;
                var lastScroll = Scroll;

                // The ratio is taken from the width only. Height relies on AspectRatio elsewhere
                // to match.
                SourceToScreenPixelRatio = _effectiveGridWidth/SourcePixelsWidth;

                // A pinned centre pixel (not NaN) wins over the current pan. With this, a resize
                // or a new source keeps that pixel in the middle.
                double desiredCenterPan =
                    double.IsNaN(DesiredCenterPixelX) ?
                        Pan :
                        _CenterXToPan(DesiredCenterPixelX);
                double desiredCenterScroll =
                    double.IsNaN(DesiredCenterPixelY) ?
                        Scroll :
                        _CenterYToScroll(DesiredCenterPixelY);

                Pan = _CoercePan(desiredCenterPan);
                Scroll = _CoerceScroll(desiredCenterScroll);

                // The scrollbars are refreshed only when something they show has changed.
                if (!lastRatio.Equals(SourceToScreenPixelRatio) 
                || !lastPan.Equals(Pan)
                || !lastScroll.Equals(Scroll))
                    _NotifyScrollInfoChanged();
            }
        }

        private double _CenterXToPan(double x)
        {
            double pixelRatio = SourceToScreenPixelRatio * Zoom;
            // Pan that puts source x at the view centre. Example: width 1000, x 250, ratio 0.5,
            // zoom 2 gives (500 - 250) * 1 = 250.
            return (SourcePixelsWidth/2.0 - x)*pixelRatio;
        }

        private double _CenterYToScroll(double y)
        {
            double pixelRatio = SourceToScreenPixelRatio * Zoom;
            return (SourcePixelsHeight/2.0 - y)*pixelRatio;
        }

        /// <summary>
        /// Handles the pan changed.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void _HandlePanChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var displayContainer = d as WellDisplayContainer;
            if (displayContainer != null)
            {
                var pan = displayContainer.Pan;
                // Re-clamps after a change; the bounds can have moved since the coerce callback
                // ran.
                displayContainer.Pan = displayContainer._CoercePan(pan);
            }
        }

        /// <summary>
        /// Coerces the pan.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="basevalue">The basevalue.</param>
        /// <returns>The coerced pan.</returns>
        private static object _CoercePan(DependencyObject d, object basevalue)
        {
            var displayContainer = d as WellDisplayContainer;
            if (displayContainer == null)
                return basevalue;

            return displayContainer._CoercePan((double)basevalue);
        }

        /// <summary>
        /// Coerces the pan.
        /// </summary>
        /// <param name="pan">The pan.</param>
        /// <returns>The coerced pan.</returns>
        private double _CoercePan(double pan)
        {
            // Pan is measured from the centred position. Its range depends on the ratio, the
            // source width, Zoom and ActualWidth, so a change to any of these can narrow it.
            double maxPan = SourceToScreenPixelRatio * SourcePixelsWidth * Zoom - ActualWidth;
            if (maxPan < 0)
                return 0;

            // Clamps the pan symmetrically to ±maxPan/2, where maxPan is the amount by which the
            // zoomed content is wider than the view. Example: content 1200 wide in a 1000 wide
            // view gives a range of ±100. When the content is narrower than the view, pan is 0,
            // which keeps the content centred.
            pan = Math.Sign(pan) * Math.Min(Math.Abs(pan), maxPan / 2);

            return pan;
        }

        /// <summary>
        /// Handles the scroll changed.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void _HandleScrollChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var displayContainer = d as WellDisplayContainer;
            if (displayContainer != null)
            {
                var scroll = displayContainer.Scroll;
                // Re-clamps after a change; the bounds can have moved since the coerce callback
                // ran.
                displayContainer.Scroll = displayContainer._CoerceScroll(scroll);
            }
        }

        /// <summary>
        /// Coerces the scroll.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="basevalue">The basevalue.</param>
        /// <returns>The coerced scroll.</returns>
        private static object _CoerceScroll(DependencyObject d, object basevalue)
        {
            var displayContainer = d as WellDisplayContainer;
            if (displayContainer == null)
                return basevalue;

            return displayContainer._CoerceScroll((double)basevalue);
        }

        /// <summary>
        /// Coerces the scroll.
        /// </summary>
        /// <param name="scroll">The scroll.</param>
        /// <returns>The coerced scroll.</returns>
        private double _CoerceScroll(double scroll)
        {
            var maxScroll = SourceToScreenPixelRatio * SourcePixelsHeight * Zoom - ActualHeight;

            if (maxScroll < 0)
                return 0;

            // Uses the same symmetric clamp as pan: ±half of the overflow in height, or 0 when the
            // content fits.
            scroll = Math.Sign(scroll) * Math.Min(Math.Abs(scroll), maxScroll / 2);

            return scroll;
        }

        /// <summary>
        /// Coerces the zoom.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="baseValue">The base value.</param>
        /// <returns>The coerced zoom.</returns>
        private static object _CoerceZoom(DependencyObject d, object baseValue)
        {
            var displayContainer = d as WellDisplayContainer;
            if (displayContainer == null)
                return baseValue;

            return displayContainer._CoerceZoom((double)baseValue);
        }

        /// <summary>
        /// Coerces the zoom.
        /// </summary>
        /// <param name="zoom">The zoom.</param>
        /// <returns>The coerced zoom.</returns>
        private double _CoerceZoom(double zoom)
        {
            var maximumZoom = MaximumZoom;
            if (zoom > maximumZoom)
                return maximumZoom;

            var minimumZoom = MinimumZoom;
            if (zoom < minimumZoom)
                return minimumZoom;

            return zoom;
        }

        /// <summary>
        /// Half of the vertical overflow, in screen units. It is also the largest allowed Scroll
        /// and turns Scroll into a ScrollViewer offset. It is negative when the content fits.
        /// </summary>
        private double _MaxScroll
        {
            get
            {
                return (SourceToScreenPixelRatio*
                        SourcePixelsHeight*Zoom - ActualHeight)/2;
            }
        }

        /// <summary>
        /// Half of the horizontal overflow. It is the largest allowed Pan.
        /// </summary>
        private double _MaxPan
        {
            get
            {
                return (SourceToScreenPixelRatio*
                        SourcePixelsWidth*Zoom - ActualWidth)/2;
            }
        }

        #endregion

        #region IScrollInfo implementation

        /// <summary>
        /// Lines up.
        /// </summary>
        public void LineUp()
        {
            _InvalidateDesiredCenterPixel();
            // A line step is 1% of the half overflow, so the step size shrinks and grows with
            // zoom. A positive Scroll moves the view toward the top.
            Scroll += _MaxScroll/100;
        }

        /// <summary>
        /// Lines down.
        /// </summary>
        public void LineDown()
        {
            _InvalidateDesiredCenterPixel();
            Scroll -= _MaxScroll/100;
        }

        /// <summary>
        /// Lines left.
        /// </summary>
        public void LineLeft()
        {
            _InvalidateDesiredCenterPixel();
            Pan += _MaxPan/100;
        }

        /// <summary>
        /// Lines right.
        /// </summary>
        public void LineRight()
        {
            _InvalidateDesiredCenterPixel();
            Pan -= _MaxPan/100;
        }

        /// <summary>
        /// Pages up.
        /// </summary>
        public void PageUp()
        {
            _InvalidateDesiredCenterPixel();
            // A page step is 10% of the half overflow.
            Scroll += _MaxScroll/10;
        }

        /// <summary>
        /// Pages down.
        /// </summary>
        public void PageDown()
        {
            _InvalidateDesiredCenterPixel();
            Scroll -= _MaxScroll/10;
        }

        /// <summary>
        /// Pages left.
        /// </summary>
        public void PageLeft()
        {
            _InvalidateDesiredCenterPixel();
            Pan += _MaxPan/10;
        }

        /// <summary>
        /// Pages right.
        /// </summary>
        public void PageRight()
        {
            _InvalidateDesiredCenterPixel();
            Pan -= _MaxPan/10;
        }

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
        /// Sets the horizontal offset.
        /// </summary>
        /// <param name="offset">The offset.</param>
        public void SetHorizontalOffset(double offset)
        {
            _InvalidateDesiredCenterPixel();
            // Offset 0 maps to Pan = _MaxPan, the left edge. Offset 2*_MaxPan maps to -_MaxPan,
            // the right edge. This is the inverse of HorizontalOffset.
            Pan = _MaxPan - offset;
        }

        /// <summary>
        /// Sets the vertical offset.
        /// </summary>
        /// <param name="offset">The offset.</param>
        public void SetVerticalOffset(double offset)
        {
            _InvalidateDesiredCenterPixel();
            // Offset 0 maps to the top (Scroll = _MaxScroll). It is the inverse of VerticalOffset.
            Scroll = _MaxScroll - offset;
        }

        /// <summary>
        /// Makes the visible.
        /// </summary>
        /// <param name="visual">The visual.</param>
        /// <param name="rectangle">The rectangle.</param>
        /// <returns>A fixed rectangle.</returns>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            return new Rect(0,0,100,100);
        }

        /// <summary>
        /// Gets a value indicating whether vertically scrolling is can.
        /// </summary>
        /// <value><c>true</c> if can vertically scroll; otherwise, <c>false</c>.</value>
        public bool CanVerticallyScroll
        {
            get
            {
                return Zoom > 1;
            }
            set { }
        }

        /// <summary>
        /// Gets a value indicating whether horizontally scrolling is can.
        /// </summary>
        /// <value><c>true</c> if can horizontally scroll; otherwise, <c>false</c>.</value>
        public bool CanHorizontallyScroll
        {
            get
            {
                return Zoom > 1;
            }
            set { }
        }

        /// <summary>
        /// Gets the height of the extent.
        /// </summary>
        /// <value>The height of the extent.</value>
        public double ExtentHeight
        {
            get
            {
                var sourceToScreen = SourceToScreenPixelRatio;
                return
                    sourceToScreen *
                    SourcePixelsHeight * Zoom;
            }
        }

        /// <summary>
        /// Gets the width of the extent.
        /// </summary>
        /// <value>The width of the extent.</value>
        public double ExtentWidth
        {
            get
            {
                var sourceToScreen = SourceToScreenPixelRatio;
                return
                    sourceToScreen *
                    SourcePixelsWidth * Zoom;
            }
        }

        /// <summary>
        /// Gets the horizontal offset.
        /// </summary>
        /// <value>The horizontal offset.</value>
        public double HorizontalOffset
        {
            get
            {
                // Turns the centre-relative pan into a 0-based ScrollViewer offset.
                return _MaxPan - (Pan);
            }
        }

        /// <summary>
        /// Gets the vertical offset.
        /// </summary>
        /// <value>The vertical offset.</value>
        public double VerticalOffset
        {
            get
            {
                return _MaxScroll - (Scroll);
            }
        }

        /// <summary>
        /// Gets the height of the viewport.
        /// </summary>
        /// <value>The height of the viewport.</value>
        public double ViewportHeight
        {
            get
            {
                return ActualHeight;
            }
        }

        /// <summary>
        /// Gets the width of the viewport.
        /// </summary>
        /// <value>The width of the viewport.</value>
        public double ViewportWidth
        {
            get
            {
                return ActualWidth;
            }
        }

        /// <summary>
        /// Gets or sets the scroll owner.
        /// </summary>
        /// <value>The scroll owner.</value>
        public ScrollViewer ScrollOwner
        {
            get
            {
                return _viewer;
            }
            set
            {
                _viewer = value;

                // A new owner has to read the current extent and offsets at once.
                _NotifyScrollInfoChanged();
            }
        }

        private void _SetScrollBarVisibility()
        {
            if (_viewer != null)
            {
                // Hidden rather than Collapsed keeps the layout the same when the zoom crosses 1.
                _viewer.HorizontalScrollBarVisibility = Zoom > 1 ?
                    ScrollBarVisibility.Visible :
                    ScrollBarVisibility.Hidden;
                _viewer.VerticalScrollBarVisibility = Zoom > 1 ?
                    ScrollBarVisibility.Visible :
                    ScrollBarVisibility.Hidden;
            }
        }

        private void _NotifyScrollInfoChanged()
        {
            if (_viewer != null)
            {
                _viewer.InvalidateScrollInfo();
            }
        }

        #endregion

        #region Control loading

        /// <summary>
        /// Handles the loaded event of control .
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void _HandleControlLoaded(object sender, RoutedEventArgs e)
        {
            // The owner can be set before layout. Once loaded, ActualWidth and ActualHeight are
            // valid, so the scroll info is refreshed.
            _NotifyScrollInfoChanged();
        }

        #endregion
    }

    /// <summary>
    /// Event data for a change of the grid's effective size.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class GridEffectiveSizeChangedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GridEffectiveSizeChangedEventArgs"/> class.
        /// </summary>
        /// <param name="routedEvent">The routed event.</param>
        /// <param name="source">The source.</param>
        /// <param name="effectiveWidth">Width of the effective.</param>
        /// <param name="effectiveHeight">Height of the effective.</param>
        public GridEffectiveSizeChangedEventArgs(RoutedEvent routedEvent, object source, double effectiveWidth, double effectiveHeight)
            : base(routedEvent, source)
        {
            EffectiveWidth = effectiveWidth;
            EffectiveHeight = effectiveHeight;
        }

        /// <summary>
        /// Gets the width of the effective.
        /// </summary>
        /// <value>The width of the effective.</value>
        public double EffectiveWidth { get; private set; }

        /// <summary>
        /// Gets the height of the effective.
        /// </summary>
        /// <value>The height of the effective.</value>
        public double EffectiveHeight { get; private set; }
    }
}
