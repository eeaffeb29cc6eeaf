/*
 * Draws directly in OnRender with no template or child visuals. Both properties are flagged
 * AffectsRender, so a change to either one redraws the marker at the control's current size.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace BelleRo.Controls
{
	/// <summary>
	/// Draws one chart marker, filling the control: its shape is named by MarkerShape (Plus, X, Triangle,
	/// Square, Circle, Diamond, UpsideDownTriangle or None; anything else draws a circle) and its colour
	/// by MarkerColor, a colour name or #ARGB string.
	/// </summary>
	public class MarkerControl : FrameworkElement
	{
		public static readonly DependencyProperty MarkerColorProperty =
				DependencyProperty.Register("MarkerColor", typeof(string), typeof(MarkerControl),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty MarkerShapeProperty =
				DependencyProperty.Register("MarkerShape", typeof(object), typeof(MarkerControl),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		public string MarkerColor
		{
			get { return (string)GetValue(MarkerColorProperty); }
			set { SetValue(MarkerColorProperty, value); }
		}

		public object MarkerShape
		{
			get { return GetValue(MarkerShapeProperty); }
			set { SetValue(MarkerShapeProperty, value); }
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			// The shape is compared as text, so an enum value and a string with the same name both
			// match. A null shape becomes the empty string and falls through to the circle.
			var shape = MarkerShape == null ? string.Empty : MarkerShape.ToString();
			if (shape == "None" || string.IsNullOrEmpty(MarkerColor))
				return;

			// ConvertFromString throws on text that is not a colour, so an unreadable MarkerColor
			// makes the render throw instead of drawing nothing.
			var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(MarkerColor));
			// The 2-pixel pen is used only for the Plus and X lines. Because its stroke is centred
			// on the path, the X diagonals reach one pixel past the corners. Filled shapes use the
			// brush with no outline.
			var pen = new Pen(brush, 2);
			double w = ActualWidth, h = ActualHeight;
			switch (shape) {
				case "Plus":
					drawingContext.DrawLine(pen, new Point(w / 2, 0), new Point(w / 2, h));
					drawingContext.DrawLine(pen, new Point(0, h / 2), new Point(w, h / 2));
					break;
				case "X":
					drawingContext.DrawLine(pen, new Point(0, 0), new Point(w, h));
					drawingContext.DrawLine(pen, new Point(0, h), new Point(w, 0));
					break;
				case "Square":
					drawingContext.DrawRectangle(brush, null, new Rect(0, 0, w, h));
					break;
				case "Triangle":
					drawingContext.DrawGeometry(brush, null, _Polygon(new Point(w / 2, 0), new Point(w, h), new Point(0, h)));
					break;
				case "UpsideDownTriangle":
					drawingContext.DrawGeometry(brush, null, _Polygon(new Point(0, 0), new Point(w, 0), new Point(w / 2, h)));
					break;
				case "Diamond":
					drawingContext.DrawGeometry(brush, null, _Polygon(new Point(w / 2, 0), new Point(w, h / 2), new Point(w / 2, h), new Point(0, h / 2)));
					break;
				default:
					drawingContext.DrawEllipse(brush, null, new Point(w / 2, h / 2), w / 2, h / 2);
					break;
			}
		}

		/// <summary>
		/// Closes the points into one filled figure. The first point starts the figure, the
		/// PolyLineSegment runs through all points, and the closed flag joins the last point back
		/// to the first.
		/// </summary>
		private static Geometry _Polygon(params Point[] points)
		{
			var figure = new PathFigure(points[0], new PathSegment[] { new PolyLineSegment(points, false) }, true);
			return new PathGeometry(new[] { figure });
		}
	}
}
