/*
 * Draws an overview of a zoomed image in thumbnail coordinates: a canvas scaled to fit the
 * control, a rectangle marking the visible part and a polygon shading everything outside it. Each
 * Zoom change and each arrange pass runs _UpdateAllValues. It fits the canvas, sizes the rectangle
 * from Zoom and AspectRatio, clamps Pan and Scroll to the resulting limits, places the rectangle
 * and rebuilds the polygon, in that order. Pan and Scroll are offsets of the rectangle centre from
 * the thumbnail centre, as fractions of its width and height. Presses, moves and releases go to a
 * ZoomHandler, while a double-click on the rectangle or shaded area doubles Zoom, or halves it
 * with Shift.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Effects;
using BelleRo.Utilities.Image;
using System.Windows.Input;

namespace BelleRo.NX.DataVisualizationControls
{
    public partial class ImageZoomControl : Grid
    {
        private const Visibility notVisible = Visibility.Collapsed;
        /// <summary>
        /// Created at the end of the constructor; the mouse handlers check it for null before
        /// forwarding to it.
        /// </summary>
        private readonly ZoomHandler _zoomhandler;

        public ImageZoomControl()
        {
            InitializeComponent();
            // Zoom is read after InitializeComponent so a value set in markup counts; at the
            // default of 1.0 the control starts collapsed, matching the rule in
            // _HandleZoomChanged.
            if (Zoom <= 1.0000001)
            {
                Visibility = Visibility.Collapsed;
            }

            _zoomhandler = new ZoomHandler (this);
		}



        #region Dependency properties



        /// <summary>
        /// Image whose Width and Height define the coordinate space of the canvas, rectangle and
        /// polygon; while it is null the rectangle and polygon are collapsed.
        /// </summary>
        public static readonly DependencyProperty ThumbnailProperty =
            DependencyProperty.Register("Thumbnail", typeof(Pixels), typeof(ImageZoomControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));


        public Pixels Thumbnail
        {
            get { return (Pixels)GetValue(ThumbnailProperty); }
            set { SetValue(ThumbnailProperty, value); }
        }

        /// <summary>
        /// Magnification factor; values at or barely above 1 mean no zoom. Every change runs
        /// _HandleZoomChanged.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register(
                "Zoom",
                typeof (double),
                typeof (ImageZoomControl),
                new FrameworkPropertyMetadata(1.00, FrameworkPropertyMetadataOptions.AffectsRender, _HandleZoomChanged));

        /// <summary>
        /// Shows the control only when Zoom exceeds 1 by more than a tiny tolerance, so a value
        /// such as 1.0000000001 still counts as unzoomed, and writes Visibility only when it would
        /// change. It then recomputes all geometry, because the rectangle size and the pan limits
        /// depend on Zoom.
        /// </summary>
        private static void _HandleZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ImageZoomControl control = d as ImageZoomControl;
            if (control != null)
            {
                if ((control.Zoom <= 1.000000001) && (control.Visibility != Visibility.Collapsed))
                {
                    control.Visibility = Visibility.Collapsed;
                }
                else if (  ( control.Zoom >  1.000000001 ) && (control.Visibility != Visibility.Visible))
                {
                    control.Visibility = Visibility.Visible;
                }
                control._UpdateAllValues();
            }
        }

        public double Zoom
        {
            get { return (double) GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }


        /// <summary>
        /// Horizontal offset of the view rectangle centre from the thumbnail centre, as a fraction
        /// of thumbnail width; 0 is centred. _ApplyPanScrollWithLimits keeps it within plus or
        /// minus _maxPan.
        /// </summary>
        public static readonly DependencyProperty PanProperty =
			DependencyProperty.Register("Pan", typeof(double), typeof(ImageZoomControl),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double Pan
        {
            get { return (double)GetValue(PanProperty); }
            set { SetValue(PanProperty, value); }
        }


        /// <summary>
        /// Vertical counterpart of Pan, in fractions of thumbnail height, kept within plus or minus
        /// _maxScroll.
        /// </summary>
        public static readonly DependencyProperty ScrollProperty =
			DependencyProperty.Register("Scroll", typeof(double), typeof(ImageZoomControl),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double Scroll
        {
            get { return (double)GetValue(ScrollProperty); }
            set { SetValue(ScrollProperty, value); }
        }

        public static readonly DependencyProperty InsideRegionBrushProperty =
            DependencyProperty.Register(
                "InsideRegionBrush",
                typeof (Brush),
                typeof (ImageZoomControl),
                new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.AffectsRender));

        public Brush InsideRegionBrush
        {
            get { return (Brush)GetValue(InsideRegionBrushProperty); }
            set { SetValue(InsideRegionBrushProperty, value); }
        }

        public static readonly DependencyProperty OutsideRegionBrushProperty =
            DependencyProperty.Register(
                "OutsideRegionBrush",
                typeof(Brush),
                typeof(ImageZoomControl),
                new FrameworkPropertyMetadata(Brushes.Gray, FrameworkPropertyMetadataOptions.AffectsRender));

        public Brush OutsideRegionBrush
        {
            get { return (Brush)GetValue(OutsideRegionBrushProperty); }
            set { SetValue(OutsideRegionBrushProperty, value); }
        }

        /// <summary>
        /// Width-to-height ratio of the zoomed view, used to shape the rectangle. _UpdateAllValues
        /// does nothing while it is zero or negative.
        /// </summary>
        public static readonly DependencyProperty AspectRatioProperty =
            DependencyProperty.Register(
                "AspectRatio",
                typeof(double),
                typeof(ImageZoomControl),
                new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        public double AspectRatio
        {
            get { return (double)GetValue(AspectRatioProperty); }
            set { SetValue(AspectRatioProperty, value); }
        }

        #endregion
        #region Calculated Properties

        #region DisplayScaling

	    /// <summary>
	    /// Factor from thumbnail pixels to canvas pixels; 1.0 when there is no thumbnail.
	    /// </summary>
	    private double _displayScaling;
        private MatrixTransform _renderTransform;
		/// <summary>
		/// Fits the thumbnail into the canvas with its proportions kept and centres it, using a
		/// uniform scale plus offset on the canvas, so the rectangle and polygon can be placed in
		/// thumbnail pixels. The transform is created once and only its matrix is replaced later.
		/// Example: a 200x100 thumbnail in a 400x400 canvas has image ratio 2 against view ratio 1,
		/// so scaling is 400/200 = 2, OffsetX = (400 - 400)/2 = 0 and OffsetY = (400 - 200)/2 =
		/// 100, leaving equal bands above and below.
		/// </summary>
		private void _UpdateDisplayScaling()
		{
            if (_renderTransform == null)
            {
                _renderTransform = new MatrixTransform();
                theCanvas.RenderTransform = _renderTransform;
            }
            Matrix transform = Matrix.Identity;
			if (Thumbnail != null && AspectRatio != 0)
			{
				// calculate the new scaling factor
	            double thumbnailWidth = Thumbnail.Width;
				double thumbnailHeight = Thumbnail.Height;
	            double width2 = thumbnailWidth;
	            double height2 = thumbnailHeight;
	            double width = Math.Abs(width2 - 0);
	            double height = Math.Abs(height2 - 0);
				double imageAspectRatio = width / height;
				double viewAspectRatio = theCanvas.ActualWidth / theCanvas.ActualHeight;

				// The relatively tighter side decides the scale: a view relatively wider than the
				// image is limited by height, otherwise by width.
				if (imageAspectRatio < viewAspectRatio)
					_displayScaling = theCanvas.ActualHeight / height;
				else
					_displayScaling = theCanvas.ActualWidth / width;

				// set the render transformation matrix
				transform.Scale(_displayScaling, _displayScaling);
				transform.OffsetX = (theCanvas.ActualWidth - (0 + width2) * _displayScaling) / 2;
				transform.OffsetY = (theCanvas.ActualHeight - (0 + height2) * _displayScaling) / 2;
			}
			else
			{
				// Without a thumbnail or with AspectRatio 0 the identity matrix is applied.
				_displayScaling = 1.0;
			}

            _renderTransform.Matrix = transform;
        }

		#endregion

		#region ConstrainValue

		/// <summary>
		/// Clamps desiredValue into the range from minimumValue to maximumValue; NaN becomes the
		/// maximum. Example: limits -0.25 and 0.25 turn 0.4 into 0.25 and -0.3 into -0.25.
		/// </summary>
		private static double _ConstrainValue(double minimumValue, double maximumValue, double desiredValue)
		{
			if (Double.IsNaN(desiredValue))
				desiredValue = maximumValue;
			if (desiredValue < minimumValue)
				return minimumValue;
			else if (desiredValue > maximumValue)
				return maximumValue;
			else
				return desiredValue;
		}

		#endregion

		#region MaxPan / MaxScroll & ApplyPanScrollWithLimits()

		/// <summary>
		/// Largest allowed size of Pan and Scroll, set by _UpdatePanScrollLimits from the rectangle
		/// size; both 0 when not zoomed.
		/// </summary>
		private double _maxPan, _maxScroll;

		/// <summary>
		/// Public way to move the view: values outside the current limits are clamped rather than
		/// rejected.
		/// </summary>
		public void ApplyPanScrollWithLimits(double newPan, double newScroll)
		{
			_ApplyPanScrollWithLimits(newPan, newScroll);
		}

		private void _ApplyPanScrollWithLimits(double newPan, double newScroll)
		{
			var clampedPan = _ConstrainValue(-_maxPan, _maxPan, newPan);
			var clampedScroll = _ConstrainValue(-_maxScroll, _maxScroll, newScroll);

			// Pan and Scroll are written only when the clamped value differs, and they have no
			// change callbacks, so this does not re-enter the update chain.
			if (clampedPan != Pan)
			    Pan = clampedPan;
            if (clampedScroll != Scroll)
                Scroll = clampedScroll;
		}

		/// <summary>
		/// The limits keep the rectangle inside the thumbnail: with Pan at _maxPan the rectangle's
		/// right edge meets the thumbnail's right edge. Example: width 400 and rectangle width 200
		/// give (400 - 200)/(2*400) = 0.25, and the left edge is then 400*(0.25 + 0.5) - 100 = 200.
		/// The current Pan and Scroll are re-clamped because a smaller Zoom widens the rectangle
		/// and shrinks the limits.
		/// </summary>
		private void _UpdatePanScrollLimits()
		{
			if (Thumbnail != null && AspectRatio != 0)
			{
				if (Zoom > 1)
				{
					_maxPan = (Thumbnail.Width - theRect.Width) / (2 * Thumbnail.Width);
					_maxScroll = (Thumbnail.Height - theRect.Height) / (2 * Thumbnail.Height);
				}
				else
				{
					_maxPan = 0;
					_maxScroll = 0;
				}

				_ApplyPanScrollWithLimits(Pan, Scroll);
			}
		}

		#endregion

		/// <summary>
		/// Sizes the view rectangle in thumbnail pixels. When zoomed, the side along which the
		/// image is proportionally longer is divided by Zoom and the other is derived through
		/// AspectRatio, capped at the thumbnail size. Example: a 400x200 thumbnail (ratio 2) with
		/// AspectRatio 1 and Zoom 2 gives width 200 and height min(200, 200/1) = 200. Unzoomed, it
		/// covers the whole thumbnail.
		/// </summary>
		private void _UpdateRectangleSize()
		{
            if (Thumbnail == null)
            {
                theRect.Visibility = Visibility.Collapsed;
                return;
            }
            theRect.Visibility = Visibility.Visible;

            if (Zoom > 1)
			{
			    double imageAspectRatio = (double) Thumbnail.Width/(double) Thumbnail.Height;
				double viewAspectRatio = AspectRatio;

				if (imageAspectRatio > viewAspectRatio)
				{
					theRect.Width = Thumbnail.Width / Zoom;
					theRect.Height = Math.Min(Thumbnail.Height, theRect.Width / viewAspectRatio);
                }
				else
				{
				    theRect.Height = Thumbnail.Height/Zoom;
				    theRect.Width = Math.Min(Thumbnail.Width, theRect.Height*viewAspectRatio);
				}
			}
			else
			{
                theRect.Width = Thumbnail.Width;
                theRect.Height = Thumbnail.Height;
			}
        }

		/// <summary>
		/// Puts the rectangle centre at (0.5 + Pan, 0.5 + Scroll) of the thumbnail size; it reads
		/// the rectangle size and the clamped Pan and Scroll, so it runs after both are set.
		/// Example: width 400, rectangle width 200 and Pan 0 give Left = 200 - 100 = 100.
		/// </summary>
		private void _UpdateRectangleLocation()
		{
            if (Thumbnail == null)
            {
                theRect.Visibility = Visibility.Collapsed;
                return;
            }
            theRect.Visibility = Visibility.Visible;
            if (Zoom > 1)
			{
                theRect.SetValue(Canvas.LeftProperty, Thumbnail.Width * (Pan + 0.5) - theRect.Width/2);
                theRect.SetValue(Canvas.TopProperty, Thumbnail.Height * (Scroll + 0.5) - theRect.Height/2);
			}
			else
			{
                theRect.SetValue(Canvas.LeftProperty, 0.0);
                theRect.SetValue(Canvas.TopProperty, 0.0);
			}
		}

		/// <summary>
		/// Rebuilds a ten-point outline: points 0 to 4 trace the thumbnail border back to its start
		/// and points 5 to 9 trace the view rectangle the same way, so the rectangle forms an inner
		/// ring of the shaded shape. Assigning by index needs Points to already hold ten entries.
		/// It reads the rectangle's Canvas.Left and Top, so it runs after _UpdateRectangleLocation.
		/// </summary>
		private void _UpdatePolygon()
		{
		    if (Thumbnail == null)
		    {
                thePolygon.Visibility = Visibility.Collapsed;
                return;
		    }
            thePolygon.Visibility = Visibility.Visible;
            int thumbnailWidth = Thumbnail.Width;
		    int thumbnailHeight = Thumbnail.Height;
		    double rectLeft;
            double rectRight;
            double rectTop;
            double rectBottom;
		    if (Zoom > 1)
		    {
                rectLeft = (double)theRect.GetValue(Canvas.LeftProperty);
                rectTop = (double)theRect.GetValue(Canvas.TopProperty);
                rectRight = rectLeft + theRect.Width;
                rectBottom = rectTop + theRect.Height;
		    }
		    else
		    {
                rectLeft = 0;
                rectRight = thumbnailWidth;
                rectTop = 0;
                rectBottom = thumbnailHeight;
		    }

            // Point is a struct, so each assignment stores a copy and later edits to point leave
            // stored entries unchanged.
            Point point = new Point ( 0 , 0  );
            // Outside corners
            thePolygon.Points[0] = point;
            thePolygon.Points[4] = point;

            point.X = thumbnailWidth ;
            thePolygon.Points[1] = point;
		    point.Y = thumbnailHeight;
            thePolygon.Points[2] = point;
		    point.X = 0;
            thePolygon.Points[3] = point;

            // ... and inside corners
            point.X = rectLeft;
            point.Y = rectTop;
            thePolygon.Points[5] = point;
            thePolygon.Points[9] = point;

            point.X = rectRight;
            thePolygon.Points[6] = point;

            point.Y = rectBottom;
            thePolygon.Points[7] = point;

            point.X = rectLeft;
            thePolygon.Points[8] = point;
		}

		/// <summary>
		/// Recomputes after every arrange because the display scaling depends on the canvas's
		/// ActualWidth and ActualHeight, which are only current after layout.
		/// </summary>
		protected override Size ArrangeOverride(Size arrangeSize)
		{
			Size size = base.ArrangeOverride(arrangeSize);
			_UpdateAllValues();
			return size;
		}

		/// <summary>
		/// Runs the steps in dependency order: scaling, rectangle size, pan and scroll limits
		/// (which need the size), rectangle location (which needs the clamped values), then the
		/// polygon (which needs the location).
		/// </summary>
		private void _UpdateAllValues()
		{
			if (AspectRatio > 0)
			{
			    _UpdateDisplayScaling();
			    _UpdateRectangleSize();
			    _UpdatePanScrollLimits();
			    _UpdateRectangleLocation();
			    _UpdatePolygon();
			}
		}


		#endregion

        #region Events

        public bool MouseIsDown
        {
            get;
            set;
        }

        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "WeAreDragging", Justification = "Can not change control name this late !")]
        public bool WeAreDragging
        {
            get;
            set;
        }

        public Point InitialClickPosition
        {
            get;
            set;
        }

        public double InitialPan
        {
            get;
            set;
        }

        public double InitialScroll
        {
            get;
            set;
        }

        /// <summary>
        /// A double-click on the rectangle or shaded area doubles Zoom, or halves it when only
        /// Shift is held, and is not passed to the zoom handler. Example: Zoom 4 becomes 8, or 2
        /// with Shift; halving down to 1 collapses the control. Other presses go to the handler,
        /// and the canvas captures the mouse so later moves and the release still arrive.
        /// </summary>
        private void _PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount >= 2)
            {
                if ((e.Source == theRect) || (e.Source == thePolygon))
                {
                    Zoom = Keyboard.Modifiers == ModifierKeys.Shift ? Zoom / 2.0 : Zoom * 2.0;
                    return;
                }
            }

            if (_zoomhandler == null)
                return;
            _zoomhandler.HandleMouseDown(e, theCanvas);

            theCanvas.CaptureMouse();
        }

        private void _PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_zoomhandler == null)
                return;
            // Every preview move is forwarded, whether or not a button is pressed.
            _zoomhandler.HandleMouseMove(e, theCanvas, true);
        }


        /// <summary>
        /// Ends the interaction only while MouseIsDown is true, releasing the capture taken in
        /// _PreviewMouseLeftButtonDown.
        /// </summary>
        private void _PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (MouseIsDown)
            {
                if (_zoomhandler == null)
                    return;
                _zoomhandler.HandleMouseUp();

                theCanvas.ReleaseMouseCapture();
            }
        }

        #endregion

    }
}
