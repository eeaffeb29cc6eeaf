/*
 * A user control that keeps the zoom, pan, scroll, aspect ratio and source-to-screen pixel ratio
 * of an image display as inheritable dependency properties, so elements inside it can read them.
 * Turning the mouse wheel over it scales Zoom by an exponential factor, clamped to
 * MinimumZoom..MaximumZoom. When the pointer is over a PixelsDisplay, Pan and Scroll are also
 * moved so the zoom pivots on the point under the pointer. A bubbling GridElementChanged event
 * raised by descendants copies their pixel ratio and aspect ratio into the container.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelleRo.Utilities;

namespace BelleRo.NX.DataVisualizationControls
{
	public class DVImageDisplayContainer : UserControl
	{
		#region Constructor
		/// <summary>
		/// Divides the wheel delta inside Math.Exp: a delta of 120 gives a factor of exp(0.12),
		/// about 1.1275, and -120 gives about 0.887, so equal opposite notches cancel out.
		/// </summary>
		private const double _mouseWheelZoomSensitivity = 1000;

		public DVImageDisplayContainer()
		{
			PreviewMouseWheel += _PreviewMouseWheelEventHandler;
			GridElementChanged += _HandleGridElementChanged;
		}
		#endregion Constructor

		#region EventHandlers
		private void _PreviewMouseWheelEventHandler(object sender, MouseWheelEventArgs e)
		{
			// ctrl is used for panning, Shift for thumbstick
			if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) ||
				Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
			{
				// The event is not marked handled here, so the Ctrl and Shift gestures still reach
				// the other handlers.
				return;
			}

			// Multiplying by an exponential keeps the new zoom positive and makes each notch a
			// constant ratio rather than a constant step.
			double newZoom = Zoom * Math.Exp(e.Delta / _mouseWheelZoomSensitivity);

			// Null when the wheel event came from any other element; then only Zoom changes and
			// the pan stays where it was.
			PixelsDisplay pd = e.OriginalSource as PixelsDisplay;
			// The pan math needs the clamped value, so when Zoom already sits at a limit the ratio
			// is 1 and Pan and Scroll stay unchanged.
			double coercedValue = _CoerceZoom(newZoom);
			// we need to do a few things if the pointer is over the pixels display:
			//   create coordinates for the location of the pointer in the image
			//   we then have to set the pan parameters so that the zoom 'pivots' around that location

			if (pd != null)
			{
				// want the position in the control in coordinates (0 to 1) so just need to nornalize by 
				// the actual width and height of the control
				Point pos = e.GetPosition(pd);
				pos.X = pos.X / pd.ActualWidth;
				pos.Y = pos.Y / pd.ActualHeight;

				// The offset 0.5 + Pan - pos.X shrinks by the same factor the zoom grows; e.g.
				// Zoom 1 to 2, Pan 0, pointer at 0.75 gives 0.75 + 0.5 * (0.5 - 0.75) - 0.5 =
				// 0.125.
				Pan = pos.X + (Zoom / coercedValue) * (0.5 + Pan - pos.X) - 0.5;
				Scroll = pos.Y + (Zoom / coercedValue) * (0.5 + Scroll - pos.Y) - 0.5;
			}

			// Set last, because both pan lines above read the old Zoom.
			Zoom = coercedValue;
		}

		/// <summary>
		/// Plain RoutedEventArgs fail the cast and are ignored; the Zoom carried by the event args
		/// is not copied.
		/// </summary>
		private void _HandleGridElementChanged(object sender, RoutedEventArgs e)
		{
			GridElementChangedEventArgs ge = e as GridElementChangedEventArgs;
			if (ge != null)
			{
				SourceToScreenPixelRatio = ge.SourceToScreenPixelRatio;
				AspectRatio = ge.AspectRatio;
			}
		}
		#endregion EventHanlders

		#region PropertyChanged Handlers
		/// <summary>
		/// The maximum is tested first; with the defaults 250 becomes 100 and 0.001 becomes 0.01,
		/// while NaN fails both comparisons and is returned as is.
		/// </summary>
		private double _CoerceZoom(double zoom)
		{
			double maxValue = MaximumZoom;
			if (zoom > maxValue)
			{
				return maxValue;
			}

			double minValue = MinimumZoom;
			if (zoom < minValue)
			{
				return minValue;
			}

			return zoom;
		}

		/// <summary>
		/// Coercion callback for ZoomProperty; elements other than this container that carry the
		/// attached Zoom get their value back unclamped.
		/// </summary>
		private static object _CoerceZoom(DependencyObject d, object baseValue)
		{
			DVImageDisplayContainer c = d as DVImageDisplayContainer;

			if (c != null)
			{
				return c._CoerceZoom((double)baseValue);
			}

			return baseValue;
		}

		/// <summary>
		/// Runs the clamp again on the effective value and writes the result back as this
		/// container's local value.
		/// </summary>
		private static void _HandleZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			DVImageDisplayContainer c = d as DVImageDisplayContainer;
			if (c != null)
			{
				double newValue = c.Zoom;
				c.Zoom = c._CoerceZoom(newValue);
			}
		}
		#endregion PropertyChanged Handlers


		#region Properties
		/// <summary>
		/// Attached and inherited, default 1.0; clamping runs only when Zoom itself is set, since
		/// MinimumZoom and MaximumZoom have no callbacks.
		/// </summary>
		public static readonly DependencyProperty ZoomProperty =
			DependencyProperty.RegisterAttached(
				"Zoom",
				typeof(double),
				typeof(DVImageDisplayContainer),
				new FrameworkPropertyMetadata(1.0,
					FrameworkPropertyMetadataOptions.AffectsMeasure |
					FrameworkPropertyMetadataOptions.AffectsArrange |
					FrameworkPropertyMetadataOptions.AffectsRender |
					FrameworkPropertyMetadataOptions.Inherits,
					_HandleZoomChanged,
					_CoerceZoom));

		public double Zoom
		{
			get { return (double)GetValue(ZoomProperty); }
			set { SetValue(ZoomProperty, value); }
		}

		/// <summary>
		/// Filled from GridElementChanged and inherited by descendants.
		/// </summary>
		public static readonly DependencyProperty AspectRatioProperty =
			DependencyProperty.RegisterAttached(
				"AspectRatio",
				typeof(double),
				typeof(DVImageDisplayContainer),
				new FrameworkPropertyMetadata(1.0,
					FrameworkPropertyMetadataOptions.AffectsMeasure |
					FrameworkPropertyMetadataOptions.AffectsArrange |
					FrameworkPropertyMetadataOptions.AffectsRender |
					FrameworkPropertyMetadataOptions.Inherits));

		public static readonly DependencyProperty SourceToScreenPixelRatioProperty =
			DependencyProperty.RegisterAttached(
				"SourceToScreenPixelRatio",
				typeof(double),
				typeof(DVImageDisplayContainer),
				new FrameworkPropertyMetadata(1.0,
					FrameworkPropertyMetadataOptions.AffectsMeasure |
					FrameworkPropertyMetadataOptions.AffectsArrange |
					FrameworkPropertyMetadataOptions.AffectsRender |
					FrameworkPropertyMetadataOptions.Inherits));

		public double SourceToScreenPixelRatio
		{
			get { return (double)GetValue(SourceToScreenPixelRatioProperty); }
			set { SetValue(SourceToScreenPixelRatioProperty, value); }
		}

		public double AspectRatio
		{
			get { return (double)GetValue(AspectRatioProperty); }
			set { SetValue(AspectRatioProperty, value); }
		}

		/// <summary>
		/// Horizontal offset in units of the display's width, the same units the wheel handler
		/// uses; default 0.
		/// </summary>
		public static readonly DependencyProperty PanProperty =
			DependencyProperty.RegisterAttached(
				"Pan",
				typeof(double),
				typeof(DVImageDisplayContainer),
				new FrameworkPropertyMetadata(0.0,
					FrameworkPropertyMetadataOptions.AffectsMeasure |
					FrameworkPropertyMetadataOptions.AffectsArrange |
					FrameworkPropertyMetadataOptions.AffectsRender |
					FrameworkPropertyMetadataOptions.Inherits));

		public double Pan
		{
			get { return (double)GetValue(PanProperty); }
			set { SetValue(PanProperty, value); }
		}

		/// <summary>
		/// Vertical counterpart of Pan, in units of the display's height.
		/// </summary>
		public static readonly DependencyProperty ScrollProperty =
			DependencyProperty.RegisterAttached(
				"Scroll",
				typeof(double),
				typeof(DVImageDisplayContainer),
				new FrameworkPropertyMetadata(0.0,
					FrameworkPropertyMetadataOptions.AffectsMeasure |
					FrameworkPropertyMetadataOptions.AffectsArrange |
					FrameworkPropertyMetadataOptions.AffectsRender |
					FrameworkPropertyMetadataOptions.Inherits));

		public double Scroll
		{
			get { return (double)GetValue(ScrollProperty); }
			set { SetValue(ScrollProperty, value); }
		}

		/// <summary>
		/// Lets the attached Zoom be set on any element; only on a container is it clamped.
		/// </summary>
		public static void SetZoom(DependencyObject element, double value)
		{
			element.SetValue(ZoomProperty, value);
		}

		public static double GetZoom(DependencyObject element)
		{
			return (double)element.GetValue(ZoomProperty);
		}

		public static readonly DependencyProperty MinimumZoomProperty =
			DependencyProperty.Register(
				"MinimumZoom",
				typeof(double),
				typeof(DVImageDisplayContainer),
				new FrameworkPropertyMetadata(0.01));

		public double MinimumZoom
		{
			get { return (double)GetValue(MinimumZoomProperty); }
			set { SetValue(MinimumZoomProperty, value); }
		}

		public static readonly DependencyProperty MaximumZoomProperty =
			 DependencyProperty.Register(
				"MaximumZoom",
				typeof(double),
				typeof(DVImageDisplayContainer),
				new FrameworkPropertyMetadata(100D));

		public double MaximumZoom
		{
			get { return (double)GetValue(MaximumZoomProperty); }
			set { SetValue(MaximumZoomProperty, value); }
		}
		#endregion Properties


		#region Events
		/// <summary>
		/// Bubbles up from descendants; the constructor subscribes the container to it.
		/// </summary>
		public static readonly RoutedEvent GridElementChangedEvent =
			EventManager.RegisterRoutedEvent(
				"GridElementChanged",
				RoutingStrategy.Bubble,
				 typeof(RoutedEventHandler),
				 typeof(DVImageDisplayContainer));

		public event RoutedEventHandler GridElementChanged
		{
			add { AddHandler(GridElementChangedEvent, value); }
			remove { RemoveHandler(GridElementChangedEvent, value); }
		}
		#endregion Events
	}

	public class GridElementChangedEventArgs : RoutedEventArgs
	{
		public GridElementChangedEventArgs(RoutedEvent routedEvent, Object source,
			double sourceToScreenPixelRatio, double zoom, double aspectRatio) : base(routedEvent, source)
		{
			SourceToScreenPixelRatio = sourceToScreenPixelRatio;
			Zoom = zoom;
			AspectRatio = aspectRatio;
		}
		public double SourceToScreenPixelRatio { get; private set; }
		public double Zoom { get; private set; }
		public double AspectRatio { get; private set; }
	}


}
