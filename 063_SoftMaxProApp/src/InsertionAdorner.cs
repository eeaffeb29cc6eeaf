/*
 * Renders a gray insertion marker over an adorned element, usable for showing a drop position.
 * mIsSeparatorHorizontal chooses between horizontal and vertical edges, and mIsInFirstHalf chooses
 * the top/left or bottom/right edge. The constructor adds the adorner to the given layer, and
 * Detach removes it again. The pen and triangle geometry are static and frozen, so every instance
 * shares them.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace SoftMaxProApp {
	//This adorner draws an insertion line with a triangle at each end along one edge
	//of the adorned element (top/bottom or left/right)
	public class InsertionAdorner : Adorner {
		#region private
		private static Pen mPen;
		private static PathGeometry mTriangle;

		/// <summary>
		/// Freezing the shared pen and geometry makes them immutable, so they can safely be reused
		/// across all instances.
		/// </summary>
		static InsertionAdorner() {
			mPen = new Pen {
				Brush = Brushes.Gray,
				Thickness = 2
			};
			mPen.Freeze();

			// The triangle has its tip at (5,0) and its base from (0,-5) to (0,5), pointing along
			// +X. Its segments are unstroked, so it is only filled.
			var seg1 = new LineSegment(new Point(0, -5), false);
			seg1.Freeze();
			var seg2 = new LineSegment(new Point(0, 5), false);
			seg2.Freeze();
			var figure = new PathFigure { StartPoint = new Point(5, 0) };
			figure.Segments.Add(seg1);
			figure.Segments.Add(seg2);
			figure.Freeze();

			mTriangle = new PathGeometry();
			mTriangle.Figures.Add(figure);
			mTriangle.Freeze();
		}

		/// <summary>
		/// When true, the line is drawn on the top or left edge; when false, on the bottom or right
		/// edge.
		/// </summary>
		public bool mIsInFirstHalf { get; set; }


		bool mIsSeparatorHorizontal;
		private AdornerLayer mAdornerLayer;
		#endregion private


		#region public

		public InsertionAdorner(bool isSeparatorHorizontal, bool isInFirstHalf, UIElement adornedElement, AdornerLayer adornerLayer) : base(adornedElement) {
			mIsSeparatorHorizontal = isSeparatorHorizontal;
			mIsInFirstHalf  = isInFirstHalf;
			mAdornerLayer = adornerLayer;
			// The adorner ignores hit testing, so mouse input passes through to the elements
			// beneath it.
			IsHitTestVisible = false;
			mAdornerLayer.Add(this);
		}

		protected override void OnRender(DrawingContext drawingContext) {
			Point startPoint;
			Point endPoint;
			CalculateStartAndEndPoint(out startPoint, out endPoint);

			drawingContext.DrawLine(mPen, startPoint, endPoint);
			// Rotations turn each triangle inward along the line: 0° and 180° at the left and
			// right ends, 90° and -90° at the top and bottom ends.
			if (mIsSeparatorHorizontal) {
				DrawTriangle(drawingContext, startPoint, 0);
				DrawTriangle(drawingContext, endPoint, 180);
			}
			else {
				DrawTriangle(drawingContext, startPoint, 90);
				DrawTriangle(drawingContext, endPoint, -90);
			}
		}

		private void DrawTriangle(DrawingContext drawingContext, Point origin, double angle) {
			// Translating before rotating makes each triangle turn around the line's endpoint. The
			// two Pops undo the transforms in reverse order.
			drawingContext.PushTransform(new TranslateTransform(origin.X, origin.Y));
			drawingContext.PushTransform(new RotateTransform(angle));

			drawingContext.DrawGeometry(mPen.Brush, null, mTriangle);

			drawingContext.Pop();
			drawingContext.Pop();
		}

		/// <summary>
		/// For a 100×20 element that is horizontal and not in the first half, the line runs from
		/// (0,20) to (100,20). Vertical and in the first half gives (0,0) to (0,20).
		/// </summary>
		private void CalculateStartAndEndPoint(out Point startPoint, out Point endPoint) {
			startPoint = new Point();
			endPoint = new Point();

			double width = AdornedElement.RenderSize.Width;
			double height =	AdornedElement.RenderSize.Height;

			if (mIsSeparatorHorizontal) {
					endPoint.X = width;
				if (!mIsInFirstHalf) {
					startPoint.Y = height;
					endPoint.Y = height;
				}
			}
			else {
				endPoint.Y = height;
				if (!mIsInFirstHalf) {
					startPoint.X = width;
					endPoint.X = width;
				}
			}
		}

		/// <summary>
		/// Removes the adorner from the same layer it was added to in the constructor.
		/// </summary>
		public void Detach() {
			mAdornerLayer.Remove(this);
		}

		#endregion public
	}
}
