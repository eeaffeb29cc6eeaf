namespace BelleRo.NX.DataVisualizationControls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using BelleRo.Utilities;
    using BelleRo.Utilities.Image;
    using Microsoft.Practices.Composite;

    /// <summary>
    /// The freehand line region.
    /// </summary>
    public class FreehandLineRegion : RegionBase
    {
        /// <summary>
        /// The _line.
        /// </summary>
        private readonly PathGeometry _line;

        /// <summary>
        /// The _segment collection.
        /// </summary>
        private readonly PathSegmentCollection _segmentCollection;

        /// <summary>
        /// The _figure.
        /// </summary>
        private readonly PathFigure _figure;

        /// <summary>
        /// Initializes a new instance of the <see cref="FreehandLineRegion"/> class.
        /// </summary>
        /// <param name="thickness">
        /// The thickness.
        /// </param>
        internal FreehandLineRegion(double thickness) : base(false, RegionFill.None, thickness, true)
        {
            // The figure is added to the geometry once, and the same segment collection is
            // attached when drawing starts, so adding points updates the drawn line.
            this._figure = new PathFigure();
            this._line = new PathGeometry();
            this._segmentCollection = new PathSegmentCollection();
            this._line.Figures.Add(this._figure);
            this.RegionGeometryDrawing.Geometry = this._line;
        }

        /// <summary>
        /// Get the geometry for this freehand line.
        /// </summary>
        public PathGeometry PathGeometry
        {
            get
            {
                return this._line;
            }
        }

        /// <summary>
        /// Line Length for a Freehand shape is the length of all its line segment combined.
        /// </summary>
        internal override double LineLength
        {
            get
            {
                // Because the figure is readonly and set in the constructor, this check only
                // matters if the constructor has not finished.
                if (this._figure == null)
                {
                    return 0;
                }

                return CalculateLineSegmentLength(this._figure);
            }
        }

        /// <summary>
        /// Getter/setter for Fill value.
        /// For FreeHandLine it always should be None
        /// </summary>
        public override RegionFill Fill
        {
            get
            {
                // A freehand line has no interior, so the getter always reports None and the
                // setter ignores every value.
                return RegionFill.None;
            }

            set
            {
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
            // The first point becomes the start of the figure. Each later point becomes its own
            // line segment, and the segment collection is reused rather than replaced.
            this._figure.StartPoint = point;
            this._figure.Segments = this._segmentCollection;
        }

        /// <summary>
        /// The drawing mouse move.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        internal override void DrawingMouseMove(Point point)
        {
            // Check the last drawn segment endpoint to see if it is the same as the proposed new point
            if (this.IsLastPoint(this._figure, this._segmentCollection, point) == false)
            {
                var newsegment = new LineSegment { Point = point };
                this._segmentCollection.Add(newsegment);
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
            // The release point is added unless it repeats the last point, so the stroke ends
            // exactly where the mouse was let go.
            if (this.IsLastPoint(this._figure, this._segmentCollection, point) == false)
            {
                var newsegment = new LineSegment { Point = point };
                this._segmentCollection.Add(newsegment);
            }

            // Returning true means the freehand line is finished when the button is released.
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
            Pen widenedPen = this.RegionGeometryDrawing.Pen.CloneCurrentValue();
            widenedPen.Thickness = widenedPen.Thickness * WideningFactor;
            return this._line.StrokeContains(widenedPen, point);
        }

        /// <summary>
        /// The apply offset.
        /// </summary>
        /// <param name="offset">
        /// The offset.
        /// </param>
        public override void ApplyOffset(Vector offset)
        {
            this.ApplyOffsetToFigure(offset, this._figure, this._segmentCollection);
        }

        /// <summary>
        /// Gets the vertexes used for editing the region.
        /// </summary>
        /// <returns>
        /// The <see cref="Collection"/>.
        /// </returns>
        public override Collection<Point> GetEditVertexes()
        {
            // The vertex list has one more entry than there are segments. Index 0 is the start
            // point, and index i is the end of segment i-1.
            var vertexes = new Collection<Point> { this._figure.StartPoint };
            vertexes.AddRange(from lineSegment in this._segmentCollection.OfType<LineSegment>() select lineSegment.Point);
            return vertexes;
        }

        /// <summary>
        /// Update the one vertex on the freehand line that the user is manually repositioning.
        /// </summary>
        /// <param name="vertexIndex">
        /// Index of the vertex to move.
        /// </param>
        /// <param name="position">
        /// New position of the vertex.
        /// </param>
        internal override void MoveVertex(int vertexIndex, Point position)
        {
            // Indexes past the last segment are ignored. Indexes of segments that are not line
            // segments leave the shape unchanged.
            if (vertexIndex == 0)
            {
                this._figure.StartPoint = position;
            }
            else if (vertexIndex <= this._segmentCollection.Count)
            {
                var segment = this._segmentCollection[vertexIndex - 1] as LineSegment;
                if (segment != null)
                {
                    segment.Point = position;
                }
            }
        }
    }
}
