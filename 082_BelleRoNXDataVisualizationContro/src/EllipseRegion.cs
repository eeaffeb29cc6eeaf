namespace BelleRo.NX.DataVisualizationControls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Media;
    using BelleRo.Utilities;
    using BelleRo.Utilities.Image;

    /// <summary>
    /// This class contains info for a Display an ellipse as an object on the data visualizer.
    /// </summary>
    public class EllipseRegion : RegionBase
    {
        /// <summary>
        /// The _start point.
        /// </summary>
        private Point _startPoint;

        /// <summary>
        /// The _ellipse.
        /// </summary>
        private readonly EllipseGeometry _ellipse;

        /// <summary>
        /// The top point.
        /// </summary>
        private Point _editTop;

        /// <summary>
        /// The side point.
        /// </summary>
        private Point _editSide;

        /// <summary>
        /// Initializes a new instance of the <see cref="EllipseRegion"/> class.
        /// </summary>
        /// <param name="fill">
        /// The fill.
        /// </param>
        /// <param name="thickness">
        /// The thickness.
        /// </param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        internal EllipseRegion(RegionFill fill, double thickness) : base(true, fill, thickness, true)
        {
            // The geometry object is created once and shared with the drawing, so later changes to
            // its center and radii redraw the shape without reassigning Geometry.
            this._ellipse = new EllipseGeometry();
            this.RegionGeometryDrawing.Geometry = this._ellipse;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EllipseRegion"/> class.
        /// </summary>
        /// <param name="fill">
        /// The fill.
        /// </param>
        /// <param name="thickness">
        /// The thickness.
        /// </param>
        /// <param name="centerX">
        /// The center x.
        /// </param>
        /// <param name="centerY">
        /// The center y.
        /// </param>
        /// <param name="radiusX">
        /// The radius x.
        /// </param>
        /// <param name="radiusY">
        /// The radius y.
        /// </param>
        internal EllipseRegion(RegionFill fill, double thickness, double centerX, double centerY, double radiusX, double radiusY) : this(fill, thickness)
        {
            // The center and radii are written to the geometry created by the chained constructor,
            // so the drawing already shows this ellipse.
            this._ellipse.Center = new Point(centerX, centerY);
            this._ellipse.RadiusX = radiusX;
            this._ellipse.RadiusY = radiusY;
        }

        /// <summary>
        /// Gets Ellipse.
        /// </summary>
        public EllipseGeometry Ellipse
        {
            get
            {
                return this._ellipse;
            }
        }

        /// <summary>
        /// Gets the line length.
        /// </summary>
        internal override double LineLength
        {
            get
            {
                // An ellipse is an area and not a line, so it always reports a length of zero.
                return 0;
            }
        }

        /// <summary>
        /// Gets the pixel bounds.
        /// </summary>
        public override Rect PixelBounds
        {
            get
            {
                // This class needs a specialized implementation to prevent off-by-one errors or missed edge conditions
                var geometryBounds = this.RegionGeometryDrawing.Geometry.Bounds;
                // Flooring takes in any partial pixel at the left and top edges; for example, a
                // bounds X of 3.6 gives a first column of 3.
                var x = Math.Floor(geometryBounds.X); // NOTE: Intentionally round down here; we do want to include partial pixels that the region touches
                var y = Math.Floor(geometryBounds.Y); // NOTE: Intentionally round down here; we do want to include partial pixels that the region touches
                // Ceiling rounds the far edge up, the extent is measured from the floored origin, and
                // Max keeps at least one pixel for a zero-radius ellipse. An X of 3.6 with a width of
                // 4.2 gives 5, and a width of 0 gives 1.
                var width = Math.Max(1, Math.Ceiling(geometryBounds.Right) - x);
                var height = Math.Max(1, Math.Ceiling(geometryBounds.Bottom) - y);
                return new Rect(x, y, width, height);
            }
        }

        /// <summary>
        /// The start drawing.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        internal override void StartDrawing(Point point)
        {
            // Until the first move, the ellipse sits at the press point and keeps whatever radii
            // it already had.
            this._startPoint = point;
            this._ellipse.Center = this._startPoint;
        }

        /// <summary>
        /// The _update.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        private void _Update(Point point)
        {
            // The press point and the current point are opposite corners of the bounding box, so
            // half of each signed difference moves the center toward the cursor. For example, a
            // start of (10,10) and a point of (4,20) give a center of (7,15) with radii 3 and 5.
            double radiusX = (point.X - this._startPoint.X) / 2;
            double radiusY = (point.Y - this._startPoint.Y) / 2;
            this._ellipse.Center = new Point(this._startPoint.X + radiusX, this._startPoint.Y + radiusY);
            // The radii must be non-negative, so only their magnitude is kept, which lets the user
            // drag in any direction.
            this._ellipse.RadiusX = Math.Abs(radiusX);
            this._ellipse.RadiusY = Math.Abs(radiusY);
        }

        /// <summary>
        /// The drawing mouse move.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        internal override void DrawingMouseMove(Point point)
        {
            this._Update(point);
        }

        /// <summary>
        /// The is point on region.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        /// <returns>
        /// The is point on region.
        /// </returns>
        internal override bool IsPointOnRegion(Point point)
        {
            // A fill test alone would miss clicks on the outer half of the stroke, so the
            // pen-widened outline is also tested.
            return this._ellipse.FillContains(point) || this._ellipse.StrokeContains(this.RegionGeometryDrawing.Pen, point);
        }

        /// <summary>
        /// The is point on widened path.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        /// <returns>
        /// The is point on widened path.
        /// </returns>
        internal override bool IsPointOnWidenedPath(Point point)
        {
            // The pen is cloned so that widening it for the hit test never changes the pen that is
            // drawn.
            Pen widenedPen = this.RegionGeometryDrawing.Pen.CloneCurrentValue();
            widenedPen.Thickness = widenedPen.Thickness * WideningFactor;
            return this._ellipse.StrokeContains(widenedPen, point);
        }

        /// <summary>
        /// The apply offset.
        /// </summary>
        /// <param name="offset">
        /// The offset.
        /// </param>
        public override void ApplyOffset(Vector offset)
        {
            this._ellipse.Center += offset;
        }

        /// <summary>
        /// Gets the vertexes used for editing the region.
        /// </summary>
        /// <returns>
        /// The <see cref="Collection"/>.
        /// </returns>
        public override Collection<Point> GetEditVertexes()
        {
            // The handles are the top of the ellipse and its right side. They are cached so
            // MoveVertex can rebuild the shape when only one of them moves.
            this._editTop = this.Ellipse.Center;
            this._editTop.Y -= this.Ellipse.RadiusY;
            this._editSide = this.Ellipse.Center;
            this._editSide.X += this.Ellipse.RadiusX;

            return new Collection<Point> { this._editTop, this._editSide };
        }

        /// <summary>
        /// Update the one vertex on the ellipse that the user is manually repositioning.
        /// </summary>
        /// <param name="vertexIndex">
        /// Index of the vertex to move.
        /// </param>
        /// <param name="position">
        /// New position of the vertex.
        /// </param>
        internal override void MoveVertex(int vertexIndex, Point position)
        {
            switch (vertexIndex)
            {
                case 0:
                    this._editTop = position;
                    break;
                case 1:
                    this._editSide = position;
                    break;
            }

            // The top handle fixes the center X, and the side handle fixes the center Y. Each
            // radius is the distance between the two handles on its axis; for example, a top of
            // (50,20) and a side of (80,60) give a center of (50,60) with radii 30 and 40.
            this.Ellipse.RadiusX = Math.Abs(this._editSide.X - this._editTop.X);
            this.Ellipse.RadiusY = Math.Abs(this._editSide.Y - this._editTop.Y);
            // Any index other than 0 or 1 leaves both handles as they were and recomputes the same
            // ellipse.
            this.Ellipse.Center = new Point(this._editTop.X, this._editSide.Y);
        }

        /// <summary>
        /// The drawing mouse up.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        /// <returns>
        /// The drawing mouse up.
        /// </returns>
        internal override bool DrawingMouseUp(Point point)
        {
            this._Update(point);

            // Returning true tells the caller the ellipse is finished after a single drag.
            return true;
        }

        /// <summary>
        /// The drawing mouse down.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        /// <param name="clickCount">
        /// The click count.
        /// </param>
        /// <returns>
        /// The drawing mouse down.
        /// </returns>
        internal override bool DrawingMouseDown(Point point, int clickCount)
        {
            // A press adds nothing to an ellipse, so drawing is never finished on mouse down.
            return false;
        }

        /// <summary>
        /// Convert this EllipseGeometry to a run list.
        /// </summary>
        /// <param name="boundsWidth">
        /// Width of the bounding rectangle.
        /// </param>
        /// <param name="boundsHeight">
        /// Height of the bounding rectangle.
        /// </param>
        /// <returns>
        /// The to run list.
        /// </returns>
        internal IList<PixelRun> ToRunList(int boundsWidth, int boundsHeight)
        {
            // The runs are produced within the given bounds from the current geometry.
            return RunListUtilities.EllipseGeometryToRunList(boundsWidth, boundsHeight, this.Ellipse, true);
        }
    }
}
