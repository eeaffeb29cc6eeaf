namespace BelleRo.NX.DataVisualizationControls
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Media;
    using BelleRo.Utilities;

    /// <summary>
    /// The line region, which is a straight line from one point to another.
    /// </summary>
    public class LineRegion : RegionBase
    {
        /// <summary>
        /// The _line.
        /// </summary>
        private readonly LineGeometry _line;

        /// <summary>
        /// Initializes a new instance of the <see cref="LineRegion"/> class.
        /// </summary>
        /// <param name="thickness">
        /// The thickness.
        /// </param>
        internal LineRegion(double thickness) : base(false, RegionFill.None, thickness, true)
        {
            // The geometry object is created once and shared with the drawing, so later changes to
            // its endpoints redraw the line without reassigning Geometry.
            this._line = new LineGeometry();
            this.RegionGeometryDrawing.Geometry = this._line;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineRegion"/> class.
        /// </summary>
        /// <param name="thickness">
        /// The thickness.
        /// </param>
        /// <param name="x1">
        /// The x 1.
        /// </param>
        /// <param name="y1">
        /// The y 1.
        /// </param>
        /// <param name="x2">
        /// The x 2.
        /// </param>
        /// <param name="y2">
        /// The y 2.
        /// </param>
        internal LineRegion(double thickness, double x1, double y1, double x2, double y2) : this(thickness)
        {
            this._line.StartPoint = new Point(x1, y1);
            this._line.EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Gets the line.
        /// </summary>
        public LineGeometry Line
        {
            get
            {
                return this._line;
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
            // Both ends start at the press point, so the line has zero length until the mouse
            // moves.
            this._line.StartPoint = point;
            this._line.EndPoint = point;
        }

        /// <summary>
        /// The drawing mouse move.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        internal override void DrawingMouseMove(Point point)
        {
            this._line.EndPoint = point;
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
            return this._line.StrokeContains(this.RegionGeometryDrawing.Pen, point);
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
            double originalThickness = widenedPen.Thickness;
            widenedPen.Thickness = originalThickness * WideningFactor;
            // The original thickness is used as an absolute flattening tolerance, so thin lines
            // are not tested more finely than they are drawn.
            return this._line.StrokeContains(widenedPen, point, originalThickness, ToleranceType.Absolute);
        }

        /// <summary>
        /// The apply offset.
        /// </summary>
        /// <param name="offset">
        /// The offset.
        /// </param>
        public override void ApplyOffset(Vector offset)
        {
            this._line.StartPoint += offset;
            this._line.EndPoint += offset;
        }

        /// <summary>
        /// Gets the vertexes used for editing the region.
        /// </summary>
        /// <returns>
        /// The <see cref="Collection"/>.
        /// </returns>
        public override Collection<Point> GetEditVertexes()
        {
            return new Collection<Point> { this._line.StartPoint, this._line.EndPoint };
        }

        /// <summary>
        /// Update the one vertex on the line that the user is manually repositioning.
        /// </summary>
        /// <param name="vertexIndex">
        /// Index of the vertex to move.
        /// </param>
        /// <param name="position">
        /// New position of the vertex.
        /// </param>
        internal override void MoveVertex(int vertexIndex, Point position)
        {
            // Index 0 moves the start point and index 1 moves the end point. Any other index is
            // ignored.
            if (vertexIndex == 0)
            {
                this._line.StartPoint = position;
            }

            if (vertexIndex == 1)
            {
                this.Line.EndPoint = position;
            }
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
            this._line.EndPoint = point;

            // Returning true means a straight line is finished with a single drag.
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
            return false;
        }

        /// <summary>
        /// Gets LineLength.
        /// </summary>
        internal override double LineLength
        {
            get
            {
                // The length is the straight-line distance between the two ends; for example,
                // (0,0) to (3,4) gives 5.
                return DistanceBetweenTwoPoints(this._line.StartPoint, this._line.EndPoint);
            }
        }
    }
}
