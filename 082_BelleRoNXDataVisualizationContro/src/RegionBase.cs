namespace BelleRo.NX.DataVisualizationControls
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using BelleRo.Utilities;
    using BelleRo.Utilities.Image;

    /// <summary>
    /// This base class is used for drawing regions for a region of interest measurement or analysis overlay.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here because of preexisting condition.")]
    public abstract class RegionBase
    {
        #region Constants

        /// <summary>
        /// This is a factor used in the hit-test logic; it thickens the selectable area of a region.
        /// </summary>
        protected const double WideningFactor = 10;

        #endregion Constants

        #region Fields

        /// <summary>
        /// Holds the currently configured Fill Type of this region.
        /// </summary>
        private RegionFill _fill;

        /// <summary>
        /// Holds the currently configured Stroke Color of this region.
        /// </summary>
        private Color _strokeColor;

        /// <summary>
        /// Holds the currently configured Stroke Thickness of this region.
        /// </summary>
        private double _strokeThickness;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Gets or sets the _selected color.
        /// </summary>
        private Color _selectedColor = DefaultSelectedColor;

        /// <summary>
        /// An RGB color value that will be assigned to the region's stroke when
        /// the region is "unselected"
        /// </summary>
        private Color _unselectedColor = DefaultUnselectedColor;

        /// <summary>
        /// The _highlighted color.
        /// </summary>
        private Color _highlightedColor = DefaultHighlightedColor;

        /// <summary>
        ///  Gets the DefaultSelectedColor.
        /// </summary>
        internal static Color DefaultSelectedColor
        {
            get
            {
                // Unless SetColors is called, these defaults supply the stroke colors for the
                // selected, unselected and highlighted states.
                return Color.FromRgb(255, 127, 80);
            }
        }

        /// <summary>
        ///  Gets the DefaultUnselectedColor.
        /// </summary>
        internal static Color DefaultUnselectedColor
        {
            get
            {
                return Color.FromRgb(160, 208, 255);
            }
        }

        /// <summary>
        ///  Gets the DefaultHighlightedColor.
        /// </summary>
        internal static Color DefaultHighlightedColor
        {
            get
            {
                return Color.FromRgb(255, 255, 0);
            }
        }

        /// <summary>
        /// A container for additional user measurements
        /// - Null if not populated, can be populated after the containing editable region is created
        /// </summary>
        internal RegionMeasurementData RegionMeasurements { get; private set; }

        /// <summary>
        /// The line length of the region.
        /// </summary>
        internal abstract double LineLength { get; }

        /// <summary>
        /// Gets or sets the supplied id.
        /// </summary>
        internal int SuppliedId { get; set; }

        /// <summary>
        /// Gets or sets the source region.
        /// </summary>
        public RegionBase SourceRegion { get; protected set; }

        /// <summary>
        /// Set the region colors for this region type.  
        /// Current types - Unselected, Selected, Highlighted
        /// </summary>
        /// <param name="selectedColor">
        /// The selected color.
        /// </param>
        /// <param name="unselectedColor">
        /// The unselected color.
        /// </param>
        /// <param name="highlightColor">
        /// The highlight color.
        /// </param>
        internal void SetColors(Color selectedColor, Color unselectedColor, Color highlightColor)
        {
            // The stroke is rebuilt only when one of the three colors actually changes, because
            // rebuilding replaces the pen.
            bool updateColor = this._selectedColor != selectedColor || this._unselectedColor != unselectedColor || this._highlightedColor != highlightColor;

            this._selectedColor = selectedColor;
            this._unselectedColor = unselectedColor;
            this._highlightedColor = highlightColor;
            if (updateColor)
            {
                this._UpdateStrokeColor();
            }
        }

        /// <summary>
        /// Gets the RegionGeometryDrawing.
        /// </summary>
        public GeometryDrawing RegionGeometryDrawing { get; private set; }

        /// <summary>
        /// Gets or sets the Fill.
        /// </summary>
        public virtual RegionFill Fill
        {
            get
            {
                return this._fill;
            }

            set
            {
                this._fill = value;
                this._SetFill();
            }
        }

        /// <summary>
        /// Gets or sets the StrokeColor.
        /// </summary>
        internal Color StrokeColor
        {
            get
            {
                return this._strokeColor;
            }

            set
            {
                this._strokeColor = value;
                // Each stroke color change builds a new pen, so code holding the old pen does not
                // see the change. The fill brush is also rebuilt because its color follows the
                // stroke.
                this.RegionGeometryDrawing.Pen = new Pen(new SolidColorBrush(this._strokeColor), this._strokeThickness) { LineJoin = PenLineJoin.Bevel };
                this._SetFill();
            }
        }

        /// <summary>
        /// Gets or sets the StrokeThickness.
        /// </summary>
        internal virtual double StrokeThickness
        {
            get
            {
                return this._strokeThickness;
            }

            set
            {
                this._strokeThickness = value;
                // This property changes the current pen directly, and that thickness is kept when
                // StrokeColor later builds a new pen.
                this.RegionGeometryDrawing.Pen.Thickness = this._strokeThickness;
            }
        }

        /// <summary>
        /// gets or sets a value indicating whether IsSelected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }

            set
            {
                this._isSelected = value;
                this._UpdateStrokeColor();
            }
        }

        /// <summary>
        /// Gets IsVertex.
        /// </summary>
        internal virtual bool IsVertex
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is highlighted.
        /// </summary>
        public bool IsHighlighted
        {
            get
            {
                return this._isHighlighted;
            }

            set
            {
                this._isHighlighted = value;
                this._UpdateStrokeColor();
            }
        }

        /// <summary>
        /// Gets the pixel bounds.
        /// </summary>
        public virtual Rect PixelBounds
        {
            get
            {
                // Get the rectangle that encloses this region
                // Note: It is EXPECTED and intentional that the returned bounds will include the stroke width around the drawn region.
                // NOTE: This is a virtual function. Some classes override it to provide more specific updates, which can overcome some simple off-by-one issues here for things like EllipseRegion
                var geometryBounds = this.RegionGeometryDrawing.Geometry.Bounds;
                var x = Math.Floor(geometryBounds.X); // NOTE: Intentionally round down here; we do want to include partial pixels that the region touches
                var y = Math.Floor(geometryBounds.Y); // NOTE: Intentionally round down here; we do want to include partial pixels that the region touches
                // Unlike the ellipse, the width and height here are not rounded, so a fractional
                // width of 4.2 gives 5.2. Adding one pixel covers both edge pixels of a line, and
                // Max keeps a single point at least one pixel wide.
                var width = Math.Max(1, geometryBounds.Width + 1);
                var height = Math.Max(1, geometryBounds.Height + 1);
                return new Rect(x, y, width, height);
            }   
        }
        #endregion // Properties
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RegionBase"/> class.
        /// </summary>
        /// <param name="isAnArea">
        /// The is an area.
        /// </param>
        /// <param name="fill">
        /// The fill.
        /// </param>
        /// <param name="thickness">
        /// The thickness.
        /// </param>
        /// <param name="isEditable">
        /// The is editable.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        protected RegionBase(bool isAnArea, RegionFill fill, double thickness, bool isEditable)
        {
            // The drawing must exist before StrokeColor is set, because that setter creates a pen
            // on it. Thickness is stored first so the new pen uses it.
            this.RegionGeometryDrawing = new GeometryDrawing();
            this.IsAnArea = isAnArea;
            this._fill = fill;
            this._strokeThickness = thickness;

            this.StrokeColor = this._unselectedColor;

            this.RegionMeasurements = null;
            // Every new region starts selected, so the unselected stroke set just above is
            // replaced right away by the selected color.
            this.IsSelected = true;
            this.IsEditable = isEditable;
        }

        #endregion // Constructors

        #region Methods

        // CreateMeasurements - sets region measurements for a non-default measurement.
        internal void CreateMeasurements(double regionLength, double regionBreadth, int intensityAboveBackground)
        {
            RegionMeasurements = new RegionMeasurementData(regionLength, regionBreadth, intensityAboveBackground);
        }

        /// <summary>
        /// The _set fill.
        /// </summary>
        private void _SetFill()
        {
            this._SetFillColor(this._fill, this.StrokeColor);
        }

        /// <summary>
        /// The set fill color.
        /// </summary>
        /// <param name="fillType">
        /// The fill type.
        /// </param>
        /// <param name="color">
        /// The color.
        /// </param>
        internal void SetFillColor(RegionFill fillType, Color color)
        {
            this._fill = fillType;
            // Only a custom fill uses the caller's color directly. The other fill types are
            // derived from the given color by _SetFillColor.
            if (this._fill == RegionFill.Custom)
            {
                this.RegionGeometryDrawing.Brush = new SolidColorBrush(color);
                return;
            }

            this._SetFillColor(this._fill, color);
        }

        /// <summary>
        /// The _set fill color.
        /// </summary>
        /// <param name="fillType">
        /// The fill type.
        /// </param>
        /// <param name="color">
        /// The color.
        /// </param>
        private void _SetFillColor(RegionFill fillType, Color color)
        {
            switch (fillType)
            {
                case RegionFill.None:
                    this.RegionGeometryDrawing.Brush = Brushes.Transparent;
                    break;
                case RegionFill.Opaque:
                    this.RegionGeometryDrawing.Brush = new SolidColorBrush(color);
                    break;
                case RegionFill.Translucent:
                    var fillColor = color;
                    // A translucent fill uses the stroke color with alpha 80 out of 255, so the
                    // image stays visible underneath.
                    fillColor.A = 80;
                    this.RegionGeometryDrawing.Brush = new SolidColorBrush(fillColor);
                    break;
                // A Custom fill reaching this switch leaves the current brush in place, so a
                // custom color survives later stroke color changes.
                default:
                    break;
            }
        }

        /// <summary>
        /// The distance between two points.
        /// </summary>
        /// <param name="start">
        /// The start.
        /// </param>
        /// <param name="end">
        /// The end.
        /// </param>
        /// <returns>
        /// The distance between two points.
        /// </returns>
        protected static double DistanceBetweenTwoPoints(Point start, Point end)
        {
            // This computes the Euclidean distance; for example, (1,1) and (4,5) give 5.
            return Math.Sqrt(Math.Pow(start.X - end.X, 2) + Math.Pow(start.Y - end.Y, 2));
        }

        /// <summary>
        /// The calculate line segment length.
        /// </summary>
        /// <param name="figure">
        /// The figure.
        /// </param>
        /// <returns>
        /// The calculate line segment length.
        /// </returns>
        /// <exception cref="DataVisualizationControlsFailureException">
        /// Throws data visualization controls failure exception.
        /// </exception>
        protected static double CalculateLineSegmentLength(PathFigure figure)
        {
            Point previous = figure.StartPoint;
            PathSegmentCollection collection = figure.Segments;
            double lineLength = 0;

            // First, we have to make sure all the segments are Line segments
            foreach (var currentSegment in collection.Select(segment => segment as LineSegment))
            {
                // Only straight segments can be measured here, so any other segment type makes the
                // length undefined and raises an exception.
                if (currentSegment == null)
                {
                    throw new DataVisualizationControlsFailureException("Invalid multiline region");
                }

                var current = currentSegment.Point;

                // Calculate the distance between point with respect to the last end point
                lineLength += DistanceBetweenTwoPoints(previous, current);

                // Next start point is assigned to the last end point
                previous = current;
            }

            return lineLength;
        }

        #endregion // Methods

        #region Methods

        /// <summary>
        /// The is last point.
        /// </summary>
        /// <param name="figure">
        /// The figure.
        /// </param>
        /// <param name="segments">
        /// The segments.
        /// </param>
        /// <param name="point">
        /// The point.
        /// </param>
        /// <returns>
        /// The is last point.
        /// </returns>
        protected bool IsLastPoint(PathFigure figure, PathSegmentCollection segments, Point point)
        {
            // When there are no segments, the start point is the last point drawn.
            if (segments.Count == 0)
            {
                return figure.StartPoint == point;
            }

            // A last segment that is not a line segment never counts as a match.
            var item = segments.Last() as LineSegment;
            return item != null && point == item.Point;
        }

        /// <summary>
        /// Moves the start point and every line segment of a figure by the given offset.
        /// </summary>
        /// <param name="offset">
        /// The offset.
        /// </param>
        /// <param name="figure">
        /// The figure.
        /// </param>
        /// <param name="segmentCollection">
        /// The segment collection of the figure.
        /// </param>
        protected void ApplyOffsetToFigure(Vector offset, PathFigure figure, PathSegmentCollection segmentCollection)
        {
            figure.StartPoint += offset;
            foreach (var lineSegment in segmentCollection.OfType<LineSegment>())
            {
                // The segments are changed in place. Assigning Segments again afterwards sets the
                // same collection on the figure.
                lineSegment.Point = RunListUtilities.ApplyOffset(lineSegment.Point, offset.X, offset.Y);
            }

            figure.Segments = segmentCollection;
        }

        /// <summary>
        /// The start drawing.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        internal abstract void StartDrawing(Point point);

        /// <summary>
        /// The drawing mouse up.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        /// <returns>
        /// True if drawing is done.
        /// </returns>
        internal abstract bool DrawingMouseUp(Point point);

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
        internal abstract bool DrawingMouseDown(Point point, int clickCount);

        /// <summary>
        /// The drawing mouse move.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        internal abstract void DrawingMouseMove(Point point);

        /// <summary>
        /// The is point on region.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        /// <returns>
        /// The is point on region.
        /// </returns>
        internal abstract bool IsPointOnRegion(Point point);

        /// <summary>
        /// The is point on widened path.
        /// </summary>
        /// <param name="point">
        /// The point.
        /// </param>
        /// <returns>
        /// The is point on widened path.
        /// </returns>
        internal abstract bool IsPointOnWidenedPath(Point point);

        /// <summary>
        /// The apply offset.
        /// </summary>
        /// <param name="offset">
        /// The offset.
        /// </param>
        public abstract void ApplyOffset(Vector offset);

        /// <summary>
        /// Gets the vertexes used for editing the region.
        /// </summary>
        /// <returns>
        /// The <see cref="Collection"/>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public virtual Collection<Point> GetEditVertexes()
        {
            return new Collection<Point>();
        }

        /// <summary>
        /// Update the one vertex that the user is manually repositioning.
        /// </summary>
        /// <param name="vertexIndex">
        /// Index of the vertex to move.
        /// </param>
        /// <param name="position">
        /// New position of the vertex.
        /// </param>
        internal virtual void MoveVertex(int vertexIndex, Point position)
        {
        }

        #endregion // Methods

        /// <summary>
        /// The _update stroke color.
        /// </summary>
        private void _UpdateStrokeColor()
        {
            // Highlighting takes priority over selection, so a highlighted region shows the
            // highlight color even when it is selected.
            if (this._isHighlighted)
            {
                this.StrokeColor = this._highlightedColor;
            }
            else if (this._isSelected)
            {
                this.StrokeColor = this._selectedColor;
            }
            else
            {
                this.StrokeColor = this._unselectedColor;
            }
        }

        /// <summary>
        /// Gets IsAnArea.
        /// Contains whether this region will, when converted to a mask, be an area.  If false, this is an outline.
        /// </summary>
        public bool IsAnArea { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the Region is able to edit.  
        /// </summary>
        public bool IsEditable { get; private set; }

        /// <summary>
        /// The _is selected.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// The _is highlighted.
        /// </summary>
        private bool _isHighlighted;
    }
}
