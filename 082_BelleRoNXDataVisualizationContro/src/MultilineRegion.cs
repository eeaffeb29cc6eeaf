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
    /// This class contains info for a Display a multi segmented line as an object on the data visualizer.
    /// </summary>
    public class MultilineRegion : RegionBase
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
        /// Initializes a new instance of the <see cref="MultilineRegion"/> class.
        /// </summary>
        /// <param name="thickness">
        /// The thickness.
        /// </param>
        internal MultilineRegion(double thickness) : base(false, RegionFill.None, thickness, true)
        {
            // The geometry objects are built once and linked together, so later changes to the
            // segments update the drawn line.
            this._figure = new PathFigure();
            this._line = new PathGeometry();
            this._segmentCollection = new PathSegmentCollection();
            this._line.Figures.Add(this._figure);
            this.RegionGeometryDrawing.Geometry = this._line;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultilineRegion"/> class.
        /// </summary>
        /// <param name="thickness">
        /// The thickness.
        /// </param>
        /// <param name="vertexes">
        /// The vertexes.
        /// </param>
        internal MultilineRegion(double thickness, IList<Point> vertexes) : this(thickness)
        {
            if (vertexes == null)
            {
                throw new ArgumentNullException("vertexes", "Vertex list can't be null for creating a MultilineRegion");
            }

            // A multiline needs a start point and at least one segment end, so fewer than two
            // vertexes are rejected.
            if (vertexes.Count < 2)
            {
                throw new ArgumentException("There must be at least two vertexes to create a MultilineRegion");
            }

            // Set the geometry start point to the first vertex and then for each subsequent
            // vertex add a line segment to the figure.
            this._figure.StartPoint = vertexes[0];
            this._figure.Segments = this._segmentCollection;
            // Vertex 0 is the start point, and each later vertex ends a line segment, which keeps
            // edit vertex i matched to segment i-1.
            for (int index = 1; index < vertexes.Count; index++)
            {
                var lineSegment = new LineSegment { Point = vertexes[index] };
                this._segmentCollection.Add(lineSegment);
            }
        }

        /// <summary>
        /// Get the geometry for this Multiline region.
        /// </summary>
        public PathGeometry PathGeometry
        {
            get
            {
                return this._line;
            }
        }

        /// <summary>
        /// Line Length for a Multiline region is the length of all of its line segments.
        /// </summary>
        internal override double LineLength
        {
            get
            {
                if (this._figure == null)
                {
                    return 0;
                }

                return CalculateLineSegmentLength(this._figure);
            }
        }

        /// <summary>
        /// Getter/setter for Fill value.
        /// For a Multiline region it always should be None
        /// </summary>
        public override RegionFill Fill
        {
            get
            {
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
            this._figure.StartPoint = point;
            this._figure.Segments = this._segmentCollection;
            // A rubber-band segment is added at the press point, and mouse moves keep replacing it
            // until the next click fixes it in place.
            var newSegment = new LineSegment { Point = point };
            this._segmentCollection.Add(newSegment);
        }

        /// <summary>
        /// The drawing mouse move.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        internal override void DrawingMouseMove(Point point)
        {
            // The last segment is always the rubber band that follows the cursor, and it is
            // replaced rather than moved.
            this._segmentCollection[this._segmentCollection.Count - 1] = new LineSegment { Point = point };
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
            // A multiline is never finished on mouse up; only a double click on mouse down ends
            // it.
            return false;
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
            // The first press of a double click has already added a segment at this point. When
            // the segment before the rubber band lands on the same point, the rubber band is
            // dropped so there is no zero-length end segment.
            if (clickCount > 1)
            {
                // This is a double click event which marks the end of the drawing.
                if (this._segmentCollection.Count > 2)
                {
                    var prevSegment = this._segmentCollection[this._segmentCollection.Count - 2] as LineSegment;
                    if (prevSegment != null && point == prevSegment.Point)
                    {
                        this._segmentCollection.RemoveAt(this._segmentCollection.Count - 1);
                    }
                }
                else
                {
                    // With two segments or fewer, nothing is removed, so the line keeps at least
                    // the start point and one segment. The rubber band is pinned to the click
                    // point instead.
                    this._segmentCollection[this._segmentCollection.Count - 1] = new LineSegment { Point = point };
                }

                return true;
            }
            
            // A single click fixes the current rubber band and starts a new one at the click
            // point.
            var newSegment = new LineSegment { Point = point };
            this._segmentCollection.Add(newSegment);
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
            var vertexes = new Collection<Point> { this._figure.StartPoint };
            vertexes.AddRange(from lineSegment in this._segmentCollection.OfType<LineSegment>() select lineSegment.Point);
            return vertexes;
        }

        /// <summary>
        /// Update the one vertex on the multi-line that the user is manually repositioning.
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
