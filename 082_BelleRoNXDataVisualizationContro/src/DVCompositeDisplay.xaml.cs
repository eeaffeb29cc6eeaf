/*
 * A WPF display control that shows a pixel layer with segmentation, threshold, region and result
 * child controls whose visibility is set through dependency properties. Mouse input is converted
 * from control coordinates to source-image pixel coordinates and passed, with the active layer and
 * the DataContext, to an IMouseRouter bound from the data context. Panning and zooming go to a
 * ZoomHandler instead whenever Space is held or the router's last mouse-down did not claim the
 * click. A draggable splitter rectangle stores its place as SplitPosition, a fraction of
 * PixelControl's width. That value is re-applied to a shared TranslateTransform after each
 * arrangement change, and the transform is re-centred once whenever result visibility changes.
 */
#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Data;
using BelleRo.Globals;
using BelleRo.Utilities;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using Visibility = System.Windows.Visibility;
using Rectangle = System.Windows.Shapes.Rectangle;

#endregion

namespace BelleRo.NX.DataVisualizationControls
{
	public partial class DVCompositeDisplay : DVGridElement
	{
		#region Construction

		public DVCompositeDisplay()
		{
			InitializeComponent();

			// Binds to the MouseRouter path of the DataContext; the change callback caches the
			// value in _mouseRouter, which every mouse handler reads.
			SetBinding(MouseRouterProperty, "MouseRouter");

			// The cursor follows the router's MouseCursor value, converted into a WPF Cursor.
			var cursorBinding = new Binding("MouseRouter.MouseCursor")
			{
				Converter = new DVCursorTypeToCursorConverter()
			};
			SetBinding(CursorProperty, cursorBinding);
			// Both handlers push visibility into an IIsVisible view model; the DataContext handler
			// covers a view model that arrives after the control is already shown or hidden.
			IsVisibleChanged += _OnIsVisibleChanged;
			DataContextChanged += _OnDataContextChanged;
			// Needed so that the Focus call in OnMouseDown succeeds and Space key events reach
			// OnKeyDown and OnKeyUp.
			Focusable = true;
			// Created once and attached to whichever rectangle SplitterRectangle receives;
			// splitter moves are made by adding offsets to its X.
			_splitterTranslation = new TranslateTransform();
		}


		private void _OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var vm = DataContext as IIsVisible;
			if (vm != null)
			{
				vm.IsVisible = IsVisible;
			}
		}

		private void _OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var isVisible = (bool)e.NewValue;
			var vm = DataContext as IIsVisible;
			if (vm != null)
			{
				vm.IsVisible = isVisible;
			}
		}

		#endregion Construction

		#region ZoomControl

		/// <summary>
		/// Identifies the DependencyProperty for the property <see ref="ZoomControl"/>.
		/// </summary>
		public static readonly DependencyProperty ZoomControlProperty =
			DependencyProperty.Register(
				"ZoomControl",
				typeof(ImageZoomControl),
				typeof(DVCompositeDisplay),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, _HandleChanged));

		public ImageZoomControl ZoomControl
		{
			get { return (ImageZoomControl)GetValue(ZoomControlProperty); }
			set { SetValue(ZoomControlProperty, value); }
		}

		/// <summary>
		/// The zoom handler is built only when none exists yet, so later ZoomControl changes keep
		/// the handler created for the first value.
		/// </summary>
		private static void _HandleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var viewer = d as DVCompositeDisplay;
			if (viewer != null)
			{
				viewer.ZoomControl = (ImageZoomControl)e.NewValue;
				if (viewer._zoomhandler == null)
				{
					viewer._zoomhandler = new ZoomHandler(viewer.ZoomControl);
				}
			}
		}

		#endregion ZoomControl

		#region SegmentationVisibility

		/// <summary>
		/// Defaults to Visible and copies every change onto SegmentationControl; it also takes part
		/// in choosing the active layer and in the pan decision.
		/// </summary>
		private static readonly DependencyProperty SegmentationVisibilityProperty =
			DependencyProperty.Register(
				"SegmentationVisibility",
				typeof(Visibility),
				typeof(DVCompositeDisplay),
				new PropertyMetadata(Visibility.Visible, _SegmentationVisibilityChanged));

		public Visibility SegmentationVisibility
		{
			get { return (Visibility)GetValue(SegmentationVisibilityProperty); }
			set { SetValue(SegmentationVisibilityProperty, value); }
		}

		private static void _SegmentationVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = d as DVCompositeDisplay;
			if (control != null)
			{
				control.SegmentationControl.Visibility = (Visibility)e.NewValue;
			}
		}
		#endregion SegmentationVisibility

		#region ThresholdVisibility

		/// <summary>
		/// Identifies the DependencyProperty for the property <see ref="ThresholdVisibility"/>.
		/// </summary>
		private static readonly DependencyProperty ThresholdVisibilityProperty =
			DependencyProperty.Register(
				"ThresholdVisibility",
				typeof(Visibility),
				typeof(DVCompositeDisplay),
				new PropertyMetadata(Visibility.Hidden, _ThresholdVisibilityChanged));

		private static void _ThresholdVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = d as DVCompositeDisplay;
			if (control != null)
			{
				control.ThresholdControl.Visibility = (Visibility)e.NewValue;
			}
		}

		public Visibility ThresholdVisibility
		{
			get { return (Visibility)GetValue(ThresholdVisibilityProperty); }
			set { SetValue(ThresholdVisibilityProperty, value); }
		}
		#endregion ThresholdVisibility

		#region RegionVisibility

		public Visibility RegionVisibility
		{
			get { return (Visibility)GetValue(RegionVisibilityProperty); }
			set { SetValue(RegionVisibilityProperty, value); }
		}

		/// <summary>
		/// Identifies the DependencyProperty for the property <see ref="RegionVisibility"/>.
		/// </summary>
		private static readonly DependencyProperty RegionVisibilityProperty =
			DependencyProperty.Register(
				"RegionVisibility",
				typeof(Visibility),
				typeof(DVCompositeDisplay),
				new PropertyMetadata(Visibility.Visible, _RegionVisibilityChanged));

		private static void _RegionVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = d as DVCompositeDisplay;
			if (control != null)
			{
				control.RegionControl.Visibility = (Visibility)e.NewValue;
			}
		}
		#endregion RegionVisibility

		#region ResultVisibility

		/// <summary>
		/// Identifies the DependencyProperty for the property <see ref="ResultVisibility"/>.
		/// </summary>

		private static readonly DependencyProperty ResultVisibilityProperty =
			DependencyProperty.Register(
				"ResultVisibility",
				typeof(Visibility),
				typeof(DVCompositeDisplay),
				new PropertyMetadata(Visibility.Hidden, _ResultVisibilityChanged));

		/// <summary>
		/// Clearing the flag makes the next queued splitter adjustment re-centre the splitter
		/// first.
		/// </summary>
		private static void _ResultVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = d as DVCompositeDisplay;
			if (control != null)
			{
				control.ResultControl.Visibility = (Visibility)e.NewValue;
				control._isSplitterPositionValid = false;
			}
		}

		/// <summary>
		/// Adding the offset from the rectangle's left edge to this control's horizontal centre
		/// moves the splitter to that centre, and SplitPosition is then recomputed from it.
		/// Example: this control is 800 wide and the rectangle sits at x 100, so X grows by 300;
		/// with PixelControl 600 wide starting at x 100, the rectangle sits 300 into it, giving
		/// 0.5. The width check avoids dividing by zero, and nothing moves while results are not
		/// visible.
		/// </summary>
		private void _ResetSplitter()
		{
			if (_splitterRectangle != null &&
				_splitterTranslation != null &&
				PixelControl.ActualWidth > 0 &&
				ResultControl.Visibility == Visibility.Visible)
			{
				_splitterTranslation.X += TranslatePoint(new Point(ActualWidth / 2.0, 0.0), _splitterRectangle).X;
				SplitPosition =
					_splitterRectangle.TranslatePoint(new Point(0.0, 0.0), PixelControl).X / PixelControl.ActualWidth;
			}
		}

		public Visibility ResultVisibility
		{
			get { return (Visibility)GetValue(ResultVisibilityProperty); }
			set { SetValue(ResultVisibilityProperty, value); }
		}

		#endregion ResultVisibility

		#region SplitPosition

		/// <summary>
		/// Identifies the DependencyProperty for the property <see ref="SplitPosition"/>.
		/// </summary>
		private static readonly DependencyProperty SplitPositionProperty =
			DependencyProperty.Register(
				"SplitPosition",
				typeof(double),
				typeof(DVCompositeDisplay)
				);

		public double SplitPosition
		{
			get { return (double)GetValue(SplitPositionProperty); }
			set { SetValue(SplitPositionProperty, value); }
		}

		private static readonly DependencyProperty IsDraggingSplitterProperty =
		 DependencyProperty.Register(
				"IsDraggingSplitter",
				typeof(bool),
				typeof(DVCompositeDisplay),
				new PropertyMetadata(false, _IsDraggingSplitterChanged)
			 );

		/// <summary>
		/// The rectangle is filled light blue while a drag is in progress and white otherwise.
		/// </summary>
		private static void _IsDraggingSplitterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var dv = d as DVCompositeDisplay;

			if (dv != null)
			{
				dv._splitterRectangle.Fill = (bool)e.NewValue ? Brushes.LightBlue : Brushes.White;
			}
		}

		public bool IsDraggingSplitter
		{
			get { return (bool)GetValue(IsDraggingSplitterProperty); }
			set { SetValue(IsDraggingSplitterProperty, value); }
		}


		private static readonly DependencyProperty SplitterRectangleProperty =
		 DependencyProperty.Register(
			"SplitterRectangle",
			typeof(Rectangle),
			typeof(DVCompositeDisplay),
			new PropertyMetadata(null, _SplitterRectangleChanged)
		 );

		/// <summary>
		/// Caches the rectangle so the handlers can reach it without GetValue, and gives it the
		/// shared transform so existing offsets apply.
		/// </summary>
		private static void _SplitterRectangleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var dv = d as DVCompositeDisplay;
			if (dv != null)
			{
				dv._splitterRectangle = e.NewValue as Rectangle;
				if (dv._splitterRectangle != null)
				{
					dv._splitterRectangle.RenderTransform = dv._splitterTranslation;
				}
			}
		}

		public Rectangle SplitterRectangle
		{
			get { return (Rectangle)GetValue(SplitterRectangleProperty); }
			set { SetValue(SplitterRectangleProperty, value); }
		}

		#endregion SplitPosition

		/// <summary>
		/// The adjustment is queued through AppContext.BeginInvoke instead of running inside this
		/// override.
		/// </summary>
		protected override void ArrangementChanged()
		{
			Action adjustSplitterDisplayPosition = _AdjustSplitterDisplayPosition;
			AppContext.BeginInvoke(adjustSplitterDisplayPosition);
		}

		/// <summary>
		/// Maps SplitPosition back onto the screen: the fraction becomes an x on PixelControl,
		/// which is translated into this control. If it lands left of 0 or right of AvailableWidth,
		/// the splitter is pinned to that edge; otherwise it is placed on the point itself.
		/// Example: SplitPosition 0.5 on a PixelControl 1200 wide gives x 600; if zooming has
		/// shifted PixelControl so that point sits at -50 here, the splitter is pinned at 0.
		/// SplitPosition itself is left unchanged, so the splitter returns once the point is in
		/// view again.
		/// </summary>
		private void _AdjustSplitterDisplayPosition()
		{
			if (!_isSplitterPositionValid)
			{
				_ResetSplitter();
				_isSplitterPositionValid = true;
			}

			double xCoordinateOnPixelControl = SplitPosition * PixelControl.ActualWidth;
			var pointOnPixelControl = new Point(xCoordinateOnPixelControl, 0.0);
			var pointDVCD = PixelControl.TranslatePoint(pointOnPixelControl, this);
			var xCoordinateOnDVCD = pointDVCD.X;
			if (xCoordinateOnDVCD < 0.0)
			{
				_splitterTranslation.X += TranslatePoint(new Point(0, 0), _splitterRectangle).X;
			}
			else if (xCoordinateOnDVCD > AvailableWidth)
			{
				_splitterTranslation.X += TranslatePoint(new Point(AvailableWidth, 0), _splitterRectangle).X;
			}
			else
			{
				_splitterTranslation.X += PixelControl.TranslatePoint(pointOnPixelControl, _splitterRectangle).X;
			}
		}

		#region MouseRouter

		/// <summary>
		/// Identifies the DependencyProperty for the property <see ref="MouseRouter"/>.
		/// </summary>
		private static readonly DependencyProperty MouseRouterProperty = DependencyProperty.Register(
			"MouseRouter",
			typeof(object),
			typeof(DVCompositeDisplay),
			new FrameworkPropertyMetadata(null,
										  _OnMouseRouterChanged));

		/// <summary>
		/// Values that are not IMouseRouter are cached as null, which sends the mouse handlers to
		/// the base behaviour.
		/// </summary>
		private static void _OnMouseRouterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var sender = (DVCompositeDisplay)d;
			var newValue = e.NewValue as IMouseRouter;
			sender._UpdateMouseRouter(newValue);
		}

		private void _UpdateMouseRouter(IMouseRouter mouseRouter)
		{
			_mouseRouter = mouseRouter;
		}

		/// <summary>
		/// A MouseRouter instance to be used for the current displayed data. All mouse event from the DV will be routed to
		/// this MouseRouter.
		/// </summary>
		public IMouseRouter MouseRouter
		{
			get { return (IMouseRouter)GetValue(MouseRouterProperty); }
			set { SetValue(MouseRouterProperty, value); }
		}
		#endregion MouseRouter

		/// <summary>
		/// Later checks override earlier ones, so the priority is Region, then Threshold, then
		/// Segmentation, then PixelData. Hidden and Collapsed both count as not visible. With the
		/// default values (segmentation Visible, threshold Hidden, region Visible) the result is
		/// Region.
		/// </summary>
		private ImageDisplayLayer _GetActiveLayer()
		{
			var activelayer = ImageDisplayLayer.PixelData;
			if (SegmentationVisibility == Visibility.Visible)
			{
				activelayer = ImageDisplayLayer.Segmentation;
			}
			if (ThresholdVisibility == Visibility.Visible)
			{
				activelayer = ImageDisplayLayer.Threshold;
			}
			if (RegionVisibility == Visibility.Visible)
			{
				activelayer = ImageDisplayLayer.Region;
			}
			return activelayer;
		}

		/// <summary>
		/// Scales from rendered size to source size. Example: a source 2000 wide drawn 500 wide
		/// maps x 100 to 400. Without a source the position is returned unchanged.
		/// </summary>
		private Point _GetPixelCoordinate(Point imagePosition)
		{
			var point = imagePosition;
			if (PixelControl.Source != null)
			{
				point.X = (point.X * PixelControl.Source.Width) / PixelControl.ActualWidth;
				point.Y = (point.Y * PixelControl.Source.Height) / PixelControl.ActualHeight;
			}
			return point;
		}

		/// <summary>
		/// Panning is allowed while Space is held. Otherwise it requires that the router did not
		/// report a hit on the last mouse-down and that at least one of three holds: the last click
		/// was not on segmentation, segmentation is not visible, or threshold is not Collapsed.
		/// Because the threshold test compares with Collapsed, its default value Hidden alone
		/// satisfies that clause.
		/// </summary>
		private bool _IsPanable()
		{
			return (!_isRegionClicked) && (!SegmentationControl.IsMostRecentClickOnSegmentation || SegmentationVisibility != Visibility.Visible || ThresholdVisibility != Visibility.Collapsed) || _IsMouseRedirected();
		}

		/// <summary>
		/// Space held means mouse input goes only to the zoom handler and the router is skipped.
		/// </summary>
		private bool _IsMouseRedirected()
		{
			return Keyboard.IsKeyDown(Key.Space);
		}

		#region Mouse Events

		/// <summary>
		/// Focus is taken so Space reaches this control. _mouseDown is set before the early returns
		/// so OnKeyDown can see it. Without a router the base class handles the event; without a
		/// zoom handler the event is dropped.
		/// </summary>
		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			this.Focus();
			_mouseDown = true;
			if (_mouseRouter == null)
			{
				base.OnMouseDown(e);
				return;
			}
			if (_zoomhandler == null)
			{
				return;
			}
			// Capture keeps move and up events coming here while the pointer drags outside the
			// control.
			Mouse.Capture(this);

			if (_IsMouseRedirected())
			{
				_zoomhandler.HandleMouseDown(e, this);
				return;
			}

			var pixelLocation = _GetPixelCoordinate(e.GetPosition(PixelControl));
			// The router's return value records whether it claimed the click, and _IsPanable reads
			// it on this and later moves.
			_isRegionClicked = _mouseRouter.MouseDown(this.DataContext, _GetActiveLayer(), pixelLocation, e);

			if (_IsPanable())
			{
				_zoomhandler.HandleMouseDown(e, this);
			}
			else
			{
				// When the router keeps the click, only the start point is given to the zoom
				// handler and no pan begins.
				_zoomhandler.InitialClickPosition = e.GetPosition(this);
			}
		}

		protected override void OnMouseUp(MouseButtonEventArgs e)
		{
			_mouseDown = false;
			// Ending a splitter drag takes precedence over all other handling, but only for the
			// left button.
			if (IsDraggingSplitter && (e.ChangedButton == MouseButton.Left))
			{
				IsDraggingSplitter = false;
				e.Handled = true;
				return;
			}
			if (_mouseRouter == null)
			{
				base.OnMouseUp(e);
				return;
			}
			if (_zoomhandler == null)
			{
				return;
			}
			// With Space held the release is not reported to the router, matching the skipped
			// mouse-down.
			if (!_IsMouseRedirected())
			{
				var pixelLocation = _GetPixelCoordinate(e.GetPosition(PixelControl));
				_mouseRouter.MouseUp(this.DataContext, _GetActiveLayer(), pixelLocation, e);
			}
			_zoomhandler.HandleMouseUp();
			Mouse.Capture(null);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Forwarded only while a button is down, so pressing Space mid-drag switches the drag
			// to the zoom handler.
			if (e.Key.Equals(Key.Space) && _mouseDown && _zoomhandler != null)
			{
				_zoomhandler.HandleKeyDown();
			}
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (_zoomhandler == null)
			{
				return;
			}
			_zoomhandler.HandleKeyUp();
		}

		protected override void OnMouseWheel(MouseWheelEventArgs e)
		{
			if (_zoomhandler == null)
			{
				return;
			}
			// Zoom is applied first; the router's move notification is queued at low priority, so
			// the pixel position is taken when the queued action runs instead of before the zoom.
			_zoomhandler.HandleMouseWheel(e);

			Action mouseMoveAction = () =>
			{
				if (_mouseRouter == null)
				{
					return;
				}
				var pixelLocation = _GetPixelCoordinate(e.GetPosition(PixelControl));
				_mouseRouter.MouseMove(this.DataContext, _GetActiveLayer(), pixelLocation, e);
			};
			AppContext.BeginInvokeAtLowPriority(mouseMoveAction);
		}


		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (IsDraggingSplitter)
			{
				// The cursor's position relative to the rectangle is the gap to its left edge, so
				// adding it keeps the splitter under the cursor. SplitPosition is not clamped: a
				// cursor left or right of PixelControl gives a value below 0 or above 1, and
				// _AdjustSplitterDisplayPosition clamps only the display.
				_splitterTranslation.X += e.GetPosition(_splitterRectangle).X;
				if (PixelControl.ActualWidth > 0)
				{
					SplitPosition = e.GetPosition(PixelControl).X / PixelControl.ActualWidth;
				}
				e.Handled = true;
				return;
			}
			if (_mouseRouter == null)
			{
				base.OnMouseMove(e);
				return;
			}
			if (_zoomhandler == null)
			{
				return;
			}

			if (_IsMouseRedirected())
			{
				// While Space is held, moves pan only with a button down and are not sent to the
				// router.
				if (_mouseDown)
				{
					_zoomhandler.HandleMouseMove(e, this, false);
				}
			}
			else
			{
				// Every ordinary move goes to the router, even when the move also pans.
				var pixelLocation = _GetPixelCoordinate(e.GetPosition(PixelControl));
				_mouseRouter.MouseMove(this.DataContext, _GetActiveLayer(), pixelLocation, e);

				if (_IsPanable())
				{
					_zoomhandler.HandleMouseMove(e, this, false);
				}
			}
		}

		protected override void OnMouseLeave(MouseEventArgs e)
		{
			if (_mouseRouter == null)
			{
				base.OnMouseLeave(e);
				return;
			}
			_mouseRouter.MouseLeave(this.DataContext, e);
		}
		#endregion Mouse Events

		#region Private members

		/// <summary>
		/// Starts false, so the first queued adjustment also centres the splitter.
		/// </summary>
		private bool _isSplitterPositionValid;
		private Rectangle _splitterRectangle;
		private ZoomHandler _zoomhandler;
		private readonly TranslateTransform _splitterTranslation;
		private IMouseRouter _mouseRouter;
		private bool _isRegionClicked;
		private bool _mouseDown;

		#endregion Private members
	}
}
