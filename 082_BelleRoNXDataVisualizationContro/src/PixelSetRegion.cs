/*
 * Implements a freehand pixel pen. StartDrawing and DrawingMouseMove stamp discs of the pen colour
 * along the pointer path into the shared PixelSetImageDrawing; each painted pixel is recorded and
 * a bounding rectangle grows to cover it. On mouse up, the recorded pixels inside a padded crop
 * are passed to a hole-filling morphology call, and the resulting object is repainted.
 * DrawAutoFindObject does the same from a polygon, or from a 20-pixel square around the click. For
 * the ObjectAndBorder pen, the object also gets a faint Drawing3 halo and a Drawing2 edge ring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using BelleRo.ImageAnalysis.AdvancedProcessing;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using Point = System.Windows.Point;
using Vector = System.Windows.Vector;

namespace BelleRo.NX.DataVisualizationControls
{
    internal class PixelSetRegion : RegionBase
    {
        /// <summary>
        /// This is the disc radius in pixels. Values of 0.5 or less paint a single pixel.
        /// </summary>
        private readonly double _size;
        private Point _startPoint;
        private readonly PixelSetImageDrawing _pixelSetImageDrawing;
        private readonly List<PixelPoint> _drawnPoints;
        private readonly PenType _penType;
        /// <summary>
        /// Starts inverted (minimum int.MaxValue, maximum 0) so that the first point sets both
        /// bounds. It is never reset, so it keeps growing across every stroke of this region.
        /// </summary>
        private ObjectBoundingRect _objectBoundingRect;

        private readonly ArgbQuad _color;
        private readonly bool _shouldExtendBorder;

        /// <summary>
        /// PixelSetImageDrawing matches these colours by exact value for border skipping and mask
        /// labels, so changing any component changes both.
        /// </summary>
        internal static readonly ArgbQuad RemovalColor = new ArgbQuad
        {
            A = 200,
            R = 0,
            G = 185,
            B = 185
        };

        internal static readonly ArgbQuad DrawingColor = new ArgbQuad
        {
            A = 200,
            R = 255,
            G = 200,
            B = 0
        };

        /// <summary>
        /// Erase writes fully transparent zero pixels, which GenerateMask labels 0.
        /// </summary>
        private static readonly ArgbQuad s_eraseColor = new ArgbQuad
        {
            A = 0,
            R = 0,
            G = 0,
            B = 0
        };

        internal static readonly ArgbQuad Drawing2Color = new ArgbQuad
        {
            A = 200,
            R = 50,
            G = 180,
            B = 0
        };

        internal static readonly ArgbQuad Drawing3Color = new ArgbQuad
        {
            A = 10,
            R = 50,
            G = 160,
            B = 0
        };

        internal PixelSetRegion(
            PixelSetImageDrawing pixelSetImageDrawing,
            PenType pentType,
            double size,
            bool extendObjectBorder)
            : base(false, 0, 1.0, false)
        {
            _pixelSetImageDrawing = pixelSetImageDrawing;
            if (pixelSetImageDrawing == null)
            {
                throw new ArgumentNullException("pixelSetImageDrawing");
            }

            _drawnPoints = new List<PixelPoint>();

            _shouldExtendBorder = extendObjectBorder;

            _size = size;

            _startPoint = new Point();

            _penType = pentType;
            switch (_penType)
            {
                case PenType.Drawing:
                // ObjectAndBorder fills with the ordinary drawing colour; its extra border passes
                // run in _DrawObject.
                case PenType.ObjectAndBorder:
                    _color = DrawingColor;
                    break;
                case PenType.Drawing2:
                    _color = Drawing2Color;
                    break;
                case PenType.Removal:
                    _color = RemovalColor;
                    break;
                case PenType.Erase:
                    _color = s_eraseColor;
                    break;
                default:
                    throw new ArgumentException("Pen region does not support the pen type specified");
            }

            _objectBoundingRect = new ObjectBoundingRect {X1 = int.MaxValue, X2 = 0, Y1 = int.MaxValue, Y2 = 0};
        }

        internal override double LineLength
        {
            get { return 0; }
        }

        internal override void StartDrawing(Point point)
        {
            // The start point is painted now and also becomes the line origin for the next
            // DrawingMouseMove.
            _startPoint = point;
            var drawnSuccessfully = _DrawPoint(point, _color, _size, false);
            if (drawnSuccessfully) _pixelSetImageDrawing.UpdateDrawing();
        }

        internal void DrawAutoFindObject(
            IEnumerable<Point> polygonVertexes,
            Point clickPosition)
        {
            var rectPoints = new List<Point>();
            // With no vertices, the fallback is a square from click minus 10 to click plus 10 on
            // both axes.
            if (polygonVertexes == null || !polygonVertexes.Any())
            {
                rectPoints.Add(new Point(clickPosition.X - 10, clickPosition.Y - 10));
                rectPoints.Add(new Point(clickPosition.X + 10, clickPosition.Y - 10));
                rectPoints.Add(new Point(clickPosition.X + 10, clickPosition.Y + 10));
                rectPoints.Add(new Point(clickPosition.X - 10, clickPosition.Y + 10));
            }
            else
            {
                rectPoints.AddRange(polygonVertexes);
            }

            foreach (var point in rectPoints.Select(point => new PixelPoint(point)))
            {
                _UpdateBoundingRect(point.X, point.Y);
            }

            var croppingRect = _CalculateCroppingRect(_pixelSetImageDrawing, _objectBoundingRect);

            // Shifts the vertices into crop coordinates so that the mask's origin is the crop's
            // top-left corner.
            var pointsList = rectPoints.Select(i =>
                    RunListUtilities.ApplyOffset(i, -croppingRect.X1, -croppingRect.Y1))
                .ToList();

            // The mask has the crop's size. For example, a crop with X1 = 95 and X2 = 130 gives a
            // width of 35.
            var mask = RunListUtilities.PointListsToMask(
                croppingRect.X2 - croppingRect.X1,
                croppingRect.Y2 - croppingRect.Y1,
                new List<IEnumerable<Point>>() { pointsList },
                null);

            var pixels16 = PixelOperations.ConvertAnyBitPixelsTo16BitPixels(mask);

            _DrawObject(pixels16, croppingRect);
        }

        internal override bool DrawingMouseUp(Point point)
        {
            var croppingRect = _CalculateCroppingRect(_pixelSetImageDrawing, _objectBoundingRect);

            // Uses every pixel recorded since the last object draw. Areas enclosed by the stroke
            // are filled into the object.
            var tempPixels = _FillEnclosedAreas(croppingRect, _drawnPoints);
            _DrawObject(tempPixels, croppingRect);
            return true;
        }

        private void _DrawObject(IPixels objectDrawingPixels, ObjectBoundingRect croppingRect)
        {
            if (objectDrawingPixels == null) return;

            //this method will get drawnpoints and write to image .
            var objectPoints = _GetDrawingPointsFromPixels(objectDrawingPixels, croppingRect, 0);

            // Cleared so that the fill pass below refills the list with exactly the object's
            // pixels, because non-border writes are recorded.
            _drawnPoints.Clear();
            foreach (var drawnPoint in objectPoints)
            {
                _PaintDrawingPoint(drawnPoint, _color, 0.5, true);
            }

            //handle object border
            if (_penType == PenType.ObjectAndBorder)
            {
                foreach (var drawnPoint in _drawnPoints)
                {
                    // Border mode cannot overwrite the fill colour, so the 2-pixel halo lands only
                    // around the object. Border writes are not recorded, so the list is not
                    // changed while it is being enumerated.
                    _PaintDrawingPoint(drawnPoint, Drawing3Color, 2.0, false);
                }


                var edgePixelPoints = _GetEdgePixelPoints(objectDrawingPixels, 1, croppingRect);
                foreach (var drawnPoint in edgePixelPoints)
                {
                    // A radius of 0.7 is above 0.5, so each edge point is painted as a small disc
                    // rather than a single pixel. Border mode keeps the disc off the filled
                    // pixels.
                    _PaintDrawingPoint(drawnPoint, Drawing2Color, 0.7, false);
                }

                if (_shouldExtendBorder)
                {
                    foreach (var drawnPoint in edgePixelPoints)
                    {
                        // Size 0.5 paints exactly the edge pixel. Forced overwrite replaces halo
                        // pixels, and these writes are recorded; the Clear below discards them.
                        _PaintDrawingPoint(drawnPoint, Drawing2Color, 0.5, true);
                    
                    }
                }
            }

            _pixelSetImageDrawing.UpdateDrawing();
            _drawnPoints.Clear();
        }

        private void _PaintDrawingPoint(PixelPoint drawnPoint, ArgbQuad color, double pointSize, bool forceOverwriteForegroundPixel)
        {
            // Adding 0.5 centres the disc on the pixel, and the later truncation maps it back to
            // the same pixel.
            var point = new Point()
            {
                X = drawnPoint.X + 0.5,
                Y = drawnPoint.Y + 0.5
            };

            _DrawPoint(point, color, pointSize, !forceOverwriteForegroundPixel);
        }

        private struct ObjectBoundingRect
        {
            public int X1;
            public int Y1;
            public int X2;
            public int Y2;
        }

        /// <summary>
        /// Pads the box by 5 pixels and clamps it to the image. For example, X1 = 3 and X2 = 40 on
        /// an image 100 wide gives a crop from 0 to 45.
        /// </summary>
        private ObjectBoundingRect _CalculateCroppingRect(PixelSetImageDrawing pixelSetDrawing, ObjectBoundingRect boundingRect)
        {
            return new ObjectBoundingRect
            {
                X1 = Math.Max(boundingRect.X1 - 5, 0),
                X2 = Math.Min(boundingRect.X2 + 5, pixelSetDrawing.Width),
                Y1 = Math.Max(boundingRect.Y1 - 5, 0),
                Y2 = Math.Min(boundingRect.Y2 + 5, pixelSetDrawing.Height)
            };
        }

        private unsafe Pixels16 _FillEnclosedAreas(
            ObjectBoundingRect croppingRect,
            IEnumerable<PixelPoint> objectDrawingPoints)
        {
            var width = croppingRect.X2 - croppingRect.X1;
            var height = croppingRect.Y2 - croppingRect.Y1;
            // With no recorded points the box is still inverted: X1 becomes int.MaxValue − 5 and
            // X2 is at most 5, so the width is negative. The method returns null, and _DrawObject
            // treats that as nothing to draw.
            if (width <= 0 || height <= 0) return null;

            var tempPixels = new Pixels16(width, height);
            PixelOperations.ZeroPixels(tempPixels);

            foreach (var point in objectDrawingPoints)
            {
                tempPixels.SetPixelValue(point.X - croppingRect.X1, point.Y - croppingRect.Y1, 1);
            }

            // The library call reads and writes the same buffer, so the mask is updated in place.
            AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.Holes(tempPixels.PixelData.ToPointer(),
                width, height, 16, tempPixels.PixelData.ToPointer(), width, height, 16, false, false);
            return tempPixels;
        }

        private unsafe IEnumerable<PixelPoint> _GetEdgePixelPoints(IPixels pixels, int edgeWidth, ObjectBoundingRect croppingRect)
        {
            // The object mask is inverted into a new buffer, and the library's distance transform
            // runs on that buffer in place. Pixels whose result lies in (0, edgeWidth] are kept.
            var invertPixels = new Pixels16(pixels.Width, pixels.Height);
            
            AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.Invert(pixels.PixelData.ToPointer(), pixels.Width, pixels.Height, pixels.BitDepth,
                            invertPixels.PixelData.ToPointer(), invertPixels.Width, invertPixels.Height, invertPixels.BitDepth);

            AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.DistanceXform(invertPixels.PixelData.ToPointer(), invertPixels.Width, invertPixels.Height, invertPixels.BitDepth,
                            invertPixels.PixelData.ToPointer(), invertPixels.Width, invertPixels.Height, invertPixels.BitDepth);
            
            return _GetDrawingPointsFromPixels(invertPixels, croppingRect, 0, edgeWidth);
        }

        private unsafe IEnumerable<PixelPoint> _GetDrawingPointsFromPixels(IPixels pixels,
            ObjectBoundingRect croppingRect, int minValue, int maxValue = int.MaxValue)
        {
            // Converts the input to 16 bits and keeps each pixel with minValue < value ≤ maxValue.
            // Each kept pixel is moved back to image coordinates by the crop origin.
            var pixels16 = PixelOperations.ConvertAnyBitPixelsTo16BitPixels(pixels);
            var result = new List<PixelPoint>();
            var startPtr = (byte*)pixels16.PixelData.ToPointer();

            for (var y = 0; y < pixels16.Height; ++y)
            {
                // Stride is in bytes, so the row address is taken from the byte pointer before
                // casting to 16-bit values.
                var currentLinePtr = (UInt16*)(startPtr + y * pixels16.Stride);
                for (var x = 0; x < pixels16.Width; ++x)
                {
                    var value = *currentLinePtr++;

                    if (value > minValue && value <= maxValue)
                    {
                        result.Add(new PixelPoint(x + croppingRect.X1, y + croppingRect.Y1));
                    }
                }
            }

            return result;
        }

        internal override bool DrawingMouseDown(Point point, int clickCount)
        {
            //while drawing, there no need to handle the mouse down.
            return false;
        }

        /// <summary>
        /// Returns true whenever the run list has any pixel, even if WritePixel dropped it because
        /// of the bounds check, a missing undo item or border skipping. Such pixels still grow the
        /// bounding rectangle.
        /// </summary>
        private bool _DrawPoint(Point point, ArgbQuad color, double size, bool drawBorder)
        {
            if (_pixelSetImageDrawing == null)
            {
                return false;
            }

            bool isDrawn = false;

            IList<PixelRun> runList;
            if (size > 0.5)
            {
                var ellipseGeometry = new EllipseGeometry(point, size, size);
                runList = RunListUtilities.EllipseGeometryToRunList(_pixelSetImageDrawing.Width,
                    _pixelSetImageDrawing.Height, ellipseGeometry, true);
            }
            else
            {
                // Truncates to the pixel; for example, (12.5, 7.5) paints (12, 7).
                runList = new List<PixelRun> {new PixelRun((int)point.X, (int)point.Y, 1)};
            }

            foreach (var run in runList)
            {
                var y = run.Y;
                for (var x = 0; x < run.Length; x++)
                {
                    var runX = run.X + x;
                    _pixelSetImageDrawing.WritePixel(runX, y, color, drawBorder);

                    _UpdateBoundingRect(runX, y);

                    // Only non-border writes are recorded, so halo and edge passes never feed the
                    // next fill.
                    if (!drawBorder)
                    {
                        _drawnPoints.Add(new PixelPoint(runX, y));
                    }

                    isDrawn = true;
                }
            }

            return isDrawn;
        }

        private void _UpdateBoundingRect(int x, int y)
        {
            // Minimums are clamped at 0. For example, a click at (4, 4) has fallback vertex (−6,
            // −6), which gives X1 = 0.
            _objectBoundingRect.X1 = Math.Max(0, Math.Min(x, _objectBoundingRect.X1));
            _objectBoundingRect.Y1 = Math.Max(0, Math.Min(y, _objectBoundingRect.Y1));
            _objectBoundingRect.X2 = Math.Max(x, _objectBoundingRect.X2);
            _objectBoundingRect.Y2 = Math.Max(y, _objectBoundingRect.Y2);
        }

        internal override void DrawingMouseMove(Point point)
        {
            if (_pixelSetImageDrawing == null)
            {
                return;
            }

            bool isDrawn = false;

            var drawingPoints = new List<Point>();
            // Every sampled point on the segment from the previous position gets a full disc at
            // its pixel centre, so fast moves leave no gaps.
            RunListUtilities.SamplePixelPointsAlongLine(_pixelSetImageDrawing.Width,
                _pixelSetImageDrawing.Height,
                _startPoint, point, false, drawingPoints);

            var drawingPoint = new Point();
            foreach (var p in drawingPoints)
            {
                drawingPoint.X = p.X + 0.5;
                drawingPoint.Y = p.Y + 0.5;

                var click = _DrawPoint(drawingPoint, _color, _size, false);
                if (click) isDrawn = true;
            }

            if (isDrawn) _pixelSetImageDrawing.UpdateDrawing();

            // The next segment starts here, so consecutive moves form one continuous stroke.
            _startPoint = point;
        }

        /// <summary>
        /// The region never reports a hit, and ApplyOffset leaves the pixels unchanged.
        /// </summary>
        internal override bool IsPointOnRegion(Point point)
        {
            return false;
        }


        internal override bool IsPointOnWidenedPath(Point point)
        {
            return false;
        }


        public override void ApplyOffset(Vector offset)
        {
        }
    }
}
