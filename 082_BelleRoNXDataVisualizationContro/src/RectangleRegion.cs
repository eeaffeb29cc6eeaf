/*
 * Keeps an axis-aligned rectangle as a RectangleGeometry shown through the base class's drawing,
 * built by dragging from an anchor point or from explicit bounds. StartDrawing fixes the anchor
 * corner, and mouse move and mouse up rebuild the rectangle from that anchor to the pointer. For
 * editing, GetEditVertexes records the top-left and bottom-right corners in _startPoint and
 * _endPoint, and MoveVertex reads those fields, so it needs GetEditVertexes to have run since the
 * rectangle last changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using BelleRo.Utilities;
using BelleRo.Utilities.Image;


namespace BelleRo.NX.DataVisualizationControls
{
    public class RectangleRegion : RegionBase
    {
        /// <summary>
        /// While drawing, _startPoint is the drag anchor; after GetEditVertexes both fields hold
        /// the edit corners.
        /// </summary>
        private Point _startPoint;
        private Point _endPoint;

        public RectangleGeometry Rectangle
        {
            get { return this._rectangle; }
        }

        private readonly RectangleGeometry _rectangle;

        internal RectangleRegion(RegionFill fill, double thickness) : base(true, fill, thickness, true)
        {
            this._rectangle = new RectangleGeometry();
            this.RegionGeometryDrawing.Geometry = this._rectangle;
        }

        public RectangleRegion(RegionFill fill, double thickness, double x, double y, double width, double height)
            : this(fill, thickness)
        {
            this._rectangle.Rect = new Rect(x, y, width, height);
        }

        #region overridden methods and properties

        internal override double LineLength
        {
            get { return 0;  }
        }

        internal override void StartDrawing(Point point)
        {
            this._startPoint = point;
            // A zero-size rectangle at the anchor, so nothing spans until the first move.
            this._rectangle.Rect = new Rect(this._startPoint, this._startPoint);
        }

        private void _Update(Point point)
        {
            // A Rect built from two points takes the minimum and maximum of each coordinate, so
            // dragging up or left still works: anchor (10,10) and pointer (4,20) give X 4, Y 10,
            // width 6, height 10.
            this._rectangle.Rect = new Rect(this._startPoint, point);
        }

        internal override void DrawingMouseMove(Point point)
        {
            this._Update(point);
        }

        internal override bool IsPointOnRegion(Point point)
        {
            return (this._rectangle.FillContains(point) || this._rectangle.StrokeContains(this.RegionGeometryDrawing.Pen, point));
        }

        internal override bool IsPointOnWidenedPath(Point point)
        {
            // The hit band is ten times the pen width; the cloned pen leaves the drawing's own pen
            // unchanged.
            const double scaleFactor = 10;

            Pen widenedPen = this.RegionGeometryDrawing.Pen.CloneCurrentValue();
            widenedPen.Thickness = widenedPen.Thickness * scaleFactor;
            return this._rectangle.StrokeContains(widenedPen, point);
        }

        public override void ApplyOffset(Vector offset)
        {
            // Shifting a pair of opposite corners by the offset moves the whole rectangle without
            // changing its size.
            this._startPoint = this._rectangle.Rect.TopRight + offset;
            var endPoint = this._rectangle.Rect.BottomLeft + offset;
            this._rectangle.Rect = new Rect(this._startPoint, endPoint);
        }

        public override Collection<Point> GetEditVertexes()
        {
            this._startPoint = this._rectangle.Rect.TopLeft;
            this._endPoint = this._rectangle.Rect.BottomRight;
            return new Collection<Point> {this._startPoint, this._endPoint};
        }

        internal override void MoveVertex(int vertexIndex, Point position)
        {
            Point opposingVertex = new Point();
            switch (vertexIndex)
            {
                case 0:
                    this._startPoint = position;
                    opposingVertex = this._endPoint;
                    break;
                case 1:
                    this._endPoint = position;
                    opposingVertex = this._startPoint;
                    break;
            }
            // The moved corner and its opposite are sorted into minimum and maximum corners:
            // moving vertex 0 of (0,0)-(10,10) to (20,5) keeps (10,10) and gives (10,5)-(20,10).
            var topRight = new Point(Math.Min(position.X, opposingVertex.X), Math.Min(position.Y, opposingVertex.Y));
            var topLeft = new Point(Math.Max(position.X, opposingVertex.X), Math.Max(position.Y, opposingVertex.Y));
            this._rectangle.Rect = new Rect(topRight, topLeft);
        }

        internal override bool DrawingMouseUp(Point point)
        {
            this._Update(point);
            return true;
        }

        internal override bool DrawingMouseDown(Point point, int clickCount)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// convert this rectangle to a run list
        /// </summary>
        /// <returns> Returns the run list</returns>
        internal IList<PixelRun> ToRunList(int boundsWidth, int boundsHeight)
        {
            // Rasterizes the rectangle geometry into pixel runs for the given bounds.
            return RunListUtilities.RectangleGeometryToRunList(boundsWidth, boundsHeight, this.Rectangle);
        }
    }
}
