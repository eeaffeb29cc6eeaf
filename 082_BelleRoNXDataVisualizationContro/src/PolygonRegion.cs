/*
 * Models a closed polygon as a single WPF path figure whose line segments end with one that
 * returns to the start point, drawn through the base class's geometry drawing. The polygon is
 * built either from a vertex list at construction or interactively: StartDrawing sets the start
 * point, each mouse move appends a vertex, and mouse up appends the final vertex and the closing
 * segment. Editing treats the segment end points as the vertex list, and the last, closing segment
 * stands for the start vertex, so moving it moves both. ToRunList rasterizes the finished geometry
 * into pixel runs for a given bounds size.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Microsoft.Practices.Composite;
using BelleRo.Utilities;
using BelleRo.Utilities.Image;


namespace BelleRo.NX.DataVisualizationControls
{
    public class PolygonRegion : RegionBase
    {
        #region private members
        /// <summary>
        /// The geometry handed to the drawing; it holds the single figure.
        /// </summary>
        private readonly PathGeometry _polygon;
        private readonly PathSegmentCollection _segmentCollection;
        /// <summary>
        /// The figure's Segments stays unset until StartDrawing or the vertex constructor assigns
        /// the shared segment collection.
        /// </summary>
        private readonly PathFigure _figure;
        #endregion

        #region public members
        public PathGeometry PathGeometry
        {
            get { return this._polygon; }
        }
        #endregion

        internal PolygonRegion(RegionFill fill, double thickness) : base(true, fill, thickness, true)
        {
            this._figure = new PathFigure();
            this._polygon = new PathGeometry();
            this._segmentCollection = new PathSegmentCollection();
            this._polygon.Figures.Add(this._figure);
            // Nonzero fill keeps every area enclosed by a self-crossing outline filled, rather
            // than leaving alternating holes.
            this._polygon.FillRule = FillRule.Nonzero;
            this.RegionGeometryDrawing.Geometry = this._polygon;
        }

        internal PolygonRegion(RegionFill fill, double thickness, IList<Point> vertexes)
            : this(fill, thickness)
        {
            if (vertexes == null)
            {
                throw new ArgumentNullException("vertexes", "Vertex list can't be null for creating a Polygon region");
            }
            if (vertexes.Count < 1)
            {
                throw new ArgumentException("There must be at least two vertexes to create a Polygon region");
            }
            // The first vertex becomes the start point and the rest become segments: for vertexes
            // A, B, C the segments are B, C, then A, which closes the outline.
            this._figure.StartPoint = vertexes[0];
            this._figure.Segments = this._segmentCollection;
            for (int i = 1; i < vertexes.Count; i++)
            {
                LineSegment segment = new LineSegment { Point = vertexes[i] };
                this._segmentCollection.Add(segment);
            }
            LineSegment lastSegment = new LineSegment {Point = vertexes[0]};
            this._segmentCollection.Add(lastSegment);
        }

        #region overridden methods and properties

        internal override double LineLength
        {
            get { return 0; }
        }

        internal override void StartDrawing(Point point)
        {
            this._figure.StartPoint = point;
            this._figure.Segments = this._segmentCollection;
        }

        internal override void DrawingMouseMove(Point point)
        {
            // A point that IsLastPoint matches against the figure is not appended.
            if (!IsLastPoint(this._figure, this._segmentCollection, point))
            {
                var segment = new LineSegment {Point = point};
                this._segmentCollection.Add(segment);
            }
        }

        internal override bool DrawingMouseUp(Point point)
        {
            if (!IsLastPoint(this._figure, this._segmentCollection, point))
            {
                var segment = new LineSegment {Point = point};
                this._segmentCollection.Add(segment);
            }
            
            // The closing segment back to the start point turns the drawn path into a closed
            // outline.
            var lastSegment = new LineSegment {Point = this._figure.StartPoint};
            
            this._segmentCollection.Add(lastSegment);
            
            return true;
        }

        internal override bool DrawingMouseDown(Point point, int clickCount)
        {
            return false;
        }

        internal override bool IsPointOnRegion(Point point)
        {
            return this._polygon.FillContains(point) || this._polygon.StrokeContains(this.RegionGeometryDrawing.Pen, point);
        }

        internal override bool IsPointOnWidenedPath(Point point)
        {
            // The hit band is ten times the pen width, so a 2-unit pen gives a 20-unit band;
            // CloneCurrentValue gives a separate pen, so the thickening does not change the pen
            // that draws the region.
            const double scaleFactor = 10;

            Pen widenedPen = this.RegionGeometryDrawing.Pen.CloneCurrentValue();
            widenedPen.Thickness = widenedPen.Thickness * scaleFactor;
            return this._polygon.StrokeContains(widenedPen, point);
        }

        public override void ApplyOffset(Vector offset)
        {
            this.ApplyOffsetToFigure(offset, this._figure, this._segmentCollection);
        }

        public override Collection<Point> GetEditVertexes()
        {
            var points = new Collection<Point>();
            // Only segment end points are listed, not StartPoint; the closing segment's point
            // equals the start, so for A, B, C the list is B, C, A and index 2 stands for the
            // start vertex.
            points.AddRange(this._segmentCollection.OfType<LineSegment>().Select(lineSegment => lineSegment.Point));
            return points;
        }

        internal override void MoveVertex(int vertexIndex, Point position)
        {
            // The last index, or any index past it, is the closing segment, so the start point and
            // that segment move together and the outline stays closed; with three vertexes, index
            // 2 takes this branch.
            if (vertexIndex >= this._segmentCollection.Count - 1)
            {
                this._figure.StartPoint = position;
                var lastSegment = this._segmentCollection[this._segmentCollection.Count - 1] as LineSegment;
                if (lastSegment != null)
                {
                    lastSegment.Point = position;
                }
            }
            else
            {
                var segment = this._segmentCollection[vertexIndex] as LineSegment;

                if (segment != null)
                {
                    segment.Point = position;
                }
            }
        }
        #endregion
        #region Segmentation

        /// <summary>
        /// convert this polygon to a run list
        /// </summary>
        /// <returns> Returns the run list, or null if the bounds are empty</returns>
        internal IList<PixelRun> ToRunList(int boundsWidth, int boundsHeight)
        {
            // Non-positive bounds give null instead of a run list; _RegionAreaToObjectSegmentation
            // treats null the same as an empty list.
            if (boundsWidth <= 0 || boundsHeight <= 0)
            {
                return null;
            }
            // The geometry passed is the drawing's, which the constructor set to this polygon, so
            // its Transform travels with it.
            return RunListUtilities.PolygonGeometryToRunList(boundsWidth, boundsHeight, this.RegionGeometryDrawing.Geometry);
        }

        #endregion        
    }
}
