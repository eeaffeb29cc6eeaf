namespace BelleRo.Utilities.Image
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image.Arithmetic;

    /// <summary>Provides functions to work with PixelRun instances.</summary>
    public static class RunListUtilities
    {
        /// <summary>Applies offset to the given Point and returns the new Point instance.</summary>
        /// <param name="point">The point to apply offset to.</param>
        /// <param name="offsetX">Offset in the X direction.</param>
        /// <param name="offsetY">Offset in the Y direction.</param>
        /// <returns>The new Point instance.</returns>
        public static Point ApplyOffset(Point point, double offsetX, double offsetY)
        {
            // Point is a struct, so Offset changes only this local copy; the caller's point is
            // untouched and the shifted copy is returned.
            point.Offset(offsetX, offsetY);
            return point;
        }

        /// <summary>Samples pixel points along the given Point pair, per the Bresenham algorithm.</summary>
        /// <param name="sourcePixelsWidth">Width of source pixels.</param>
        /// <param name="sourcePixelsHeight">Height of source pixels.</param>
        /// <param name="point1">Starting point.</param>
        /// <param name="point2">Ending point.</param>
        /// <param name="includePointsOutsideImage">Whether to add points outside the given pixel bounds.</param>
        /// <param name="outputPointsList">The output points list.</param>
        public static void SamplePixelPointsAlongLine(
            int sourcePixelsWidth,
            int sourcePixelsHeight,
            Point point1,
            Point point2,
            bool includePointsOutsideImage,
            IList<Point> outputPointsList)
        {
            // KNOWN LIMITATIONS OF THIS ALGORITHM: Vector must cross horizontal and vertical centers of
            // source pixels or else algorithm cannot detect pixels in those vectors' paths.

            Point startPoint = new Point((int)Math.Floor(point1.X), (int)Math.Floor(point1.Y));
            // Both ends are floored to whole pixels first, so fractional inputs in the same pixel
            // give the same samples.
            Point endPoint = new Point((int)Math.Floor(point2.X), (int)Math.Floor(point2.Y));

            // Steep lines are walked along Y by swapping X and Y, so each step advances one pixel
            // on the major axis and no gaps appear; the swap is undone when points are emitted.
            bool vectorIsSteep = Math.Abs(endPoint.Y - startPoint.Y) > Math.Abs(endPoint.X - startPoint.X);
            if (vectorIsSteep)
            {
                double tempPoint = startPoint.X;
                startPoint.X = startPoint.Y;
                startPoint.Y = tempPoint;

                tempPoint = endPoint.X;
                endPoint.X = endPoint.Y;
                endPoint.Y = tempPoint;
            }

            double deltaX = endPoint.X - startPoint.X;

            // deltaX is kept non-negative so the error term below works for lines drawn in either
            // direction.
            if (startPoint.X > endPoint.X)
            {
                deltaX = startPoint.X - endPoint.X;
            }

            double deltaY = Math.Abs(endPoint.Y - startPoint.Y);

            // Starting the error at half the major span rounds the minor coordinate to the nearest
            // pixel instead of always lagging behind.
            double offset = deltaX / 2;

            // The minor axis moves by one pixel toward the end point whenever the error goes
            // negative.
            int step = startPoint.Y > endPoint.Y ? -1 : 1;

            double currentPointY = startPoint.Y;

            // Inclusive bound: both end pixels are emitted, so a zero-length line still yields its
            // single pixel.
            for (int i = 0; i <= Math.Abs(endPoint.X - startPoint.X); i++)
            {
                // Walks left when the end lies left of the start, so the output stays ordered from
                // point1 to point2.
                double x = endPoint.X >= startPoint.X ? startPoint.X + i : startPoint.X - i;

                Point currentPoint = vectorIsSteep ? new Point(currentPointY, x) : new Point(x, currentPointY);

                // Contains makes each add linear in the list size, so a long polyline sharing one
                // list costs quadratic time; duplicates at shared vertices are skipped.
                if ((includePointsOutsideImage
                    || (currentPoint.X >= 0
                    && currentPoint.X < sourcePixelsWidth
                    && currentPoint.Y >= 0
                    && currentPoint.Y < sourcePixelsHeight))
                    && !outputPointsList.Contains(currentPoint))
                {
                    outputPointsList.Add(currentPoint);
                }

                // Bresenham error step, e.g. span 10 by 4: offset starts at 5, drops by 4 per
                // pixel and the Y coordinate moves when it goes below zero.
                offset -= deltaY;

                if (offset < 0)
                {
                    currentPointY += step;
                    offset += deltaX;
                }
            }
        }

        /// <summary>Samples points at the given advance distance, covering the entirety of the given segment.</summary>
        /// <param name="startPoint">Starting point.</param>
        /// <param name="endPoint">Ending point. This point will NOT be added to the output points list.</param>
        /// <param name="advanceDistance">The distance to advance before recording a point.</param>
        /// <param name="outputPointsList">The output list to which to record successful points.</param>
        public static void SamplePointsAlongLine(Point startPoint, Point endPoint, double advanceDistance, IList<Point> outputPointsList)
        {
            // Only the output list is checked; the start and end points are values and cannot be
            // null.
            if (outputPointsList is null) { throw new ArgumentNullException(nameof(outputPointsList)); }

            double dx = endPoint.X - startPoint.X;
            double dy = endPoint.Y - startPoint.Y;
            // Euclidean length, e.g. (0,0) to (3,4) gives 5 and unit steps of (0.6, 0.8).
            double distance = Math.Sqrt(Math.Pow(startPoint.X - endPoint.X, 2) + Math.Pow(startPoint.Y - endPoint.Y, 2));

            // Prevent divide by 0.
            if (distance <= double.Epsilon) { return; }

            // Unit direction vector, so totalDistance below is measured in the same units as the
            // input points.
            double normalDxPerPixel = dx / distance;
            double normalDyPerPixel = dy / distance;

            // A zero or negative advanceDistance never moves totalDistance, so this loop would
            // never end; callers must pass a positive step. Floating-point accumulation means the
            // end point is usually not reached exactly.
            for (double totalDistance = 0; totalDistance <= distance; totalDistance += advanceDistance)
            {
                double currentXOffset = totalDistance * normalDxPerPixel;
                double currentYOffset = totalDistance * normalDyPerPixel;
                Point point = new Point(startPoint.X + currentXOffset, startPoint.Y + currentYOffset);
                if (!outputPointsList.Contains(point)) { outputPointsList.Add(point); }
            }
        }

        /// <summary>Converts the given rectangle geometry to a list of PixelRun instances.</summary>
        /// <param name="boundsWidth">Width of the layer.</param>
        /// <param name="boundsHeight">Height of the layer.</param>
        /// <param name="geometry">The geometry to convert to a list of PixelRun instances.</param>
        /// <returns>A list of PixelRun macroblocks matched to the geometry provided.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ToRun")]
        public static IList<PixelRun>? RectangleGeometryToRunList(int boundsWidth, int boundsHeight, Geometry geometry)
        {
            Rect bounds = geometry.Bounds;
            Rect layerBounds = new Rect(0d, 0d, boundsWidth, boundsHeight);

            // Returns null, not an empty list, when the shape lies wholly outside the layer;
            // callers must handle both.
            if (!bounds.IntersectsWith(layerBounds)) { return null; }

            // Clipping to the layer keeps every run's X and Y inside 0..bounds-1, which the throw
            // below depends on.
            bounds.Intersect(layerBounds);

            if ((int)Math.Floor(bounds.Y) >= (int)layerBounds.Height ||
                (int)Math.Floor(bounds.X) >= (int)layerBounds.Right)
            {
                return null;
            }

            List<PixelRun> results = new List<PixelRun>();

            // The Max keeps at least one row for a zero-height rectangle, e.g. Y=3.2 with height 0
            // still emits row 3.
            for (
                double y = Math.Floor(bounds.Y);
                y < Math.Max(Math.Ceiling(bounds.Y + bounds.Height), Math.Floor(bounds.Y) + 1.0);
                y++)
            {
                // Width is measured from floored left to ceiled right, e.g. X 2.5 to 5.1 gives 6 -
                // 2 = 4 pixels.
                int runLength = (int)(Math.Ceiling(bounds.TopRight.X) - Math.Floor(bounds.X));

                // Avoid Generating 0-length runs.
                runLength = Math.Max(1, runLength);

                // After clipping this should not fire; it guards against rounding pushing a row
                // past the last image row.
                if (y >= boundsHeight) { throw new PixelsUtilitiesFailureException("runY exceed pixel height while converting rectangle region to segmentation"); }

                results.Add(
                    new PixelRun(
                        (int)Math.Floor(bounds.X),
                        (int)y,
                        runLength
                    ));
            }

            return results;
        }

        /// <summary>Converts the given ellipse run list to a list of points.</summary>
        /// <param name="runs">Enumeration of one-dimensional spans.</param>
        /// <returns>List of points which comprise an ellipse geometry's outer boundary.</returns>
        public static IEnumerable<Point> EllipseRunListsToPointList(IEnumerable<PixelRun> runs)
        {
            List<Point> points = new List<Point>();

            // An empty run list yields an empty point list instead of throwing on Reverse.
            if (!runs.Any()) { return points; }

            // Add points in left-to-right order.
            points.AddRange(runs.Select(run => new Point(run.X + run.Length - 1, run.Y)));

            // Add points in reverse order.
            points.AddRange(runs.Reverse().Select(run => new Point(run.X, run.Y)));

            // Right ends top to bottom, then left starts bottom to top, so the points trace the
            // outline in one loop.
            return points;
        }

        /// <summary>Converts the given ellipse geometry to a list of PixelRun instances.</summary>
        /// <param name="boundsWidth">Maximum width to which the geometry will be clipped.</param>
        /// <param name="boundsHeight">Maximum height to which the geometry will be clipped.</param>
        /// <param name="geometry">The geometry to convert to a list of PixelRun instances.</param>
        /// <param name="isFilled">Whether the output PixelRun instances should occupy
        /// all of the interior space of the given geometry or just the outline.</param>
        /// <returns>A list of PixelRun instances matched to the geometry provided.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ToRun")]
        public static IList<PixelRun>? EllipseGeometryToRunList(int boundsWidth, int boundsHeight, Geometry geometry, bool isFilled)
        {
            Rect bounds = geometry.Bounds;
            Rect layerBounds = new Rect(0d, 0d, boundsWidth, boundsHeight);

            if (!bounds.IntersectsWith(layerBounds)) { return null; }

            Rect clippedBounds = bounds;

            // Intersect works on layerBounds, so from here on layerBounds holds the clipped area
            // while clippedBounds still holds the full ellipse bounds.
            layerBounds.Intersect(clippedBounds);

            // Centre is taken from the unclipped ellipse bounds, so a partly visible ellipse keeps
            // its true shape.
            double centerX = clippedBounds.X + (clippedBounds.Width / 2.0);
            double centerY = clippedBounds.Y + (clippedBounds.Height / 2.0);

            if ((int)Math.Floor(layerBounds.Y) >= boundsHeight ||
                (int)Math.Floor(layerBounds.X) >= boundsWidth)
            {
                return null;
            }

            // Snapped to whole pixels and at least one pixel each way, so thin or degenerate
            // ellipses still produce a row.
            Rect renderBounds = new Rect(
                Math.Floor(layerBounds.X),
                Math.Floor(layerBounds.Y),
                Math.Max(1, Math.Ceiling(layerBounds.Right) - Math.Floor(layerBounds.X)),
                Math.Max(1, Math.Ceiling(layerBounds.Bottom) - Math.Floor(layerBounds.Y)));

            List<PixelRun> results = new List<PixelRun>();
            Collection<Point> leftVertices = new Collection<Point>();
            Collection<Point> rightVertices = new Collection<Point>();

            for (int y = 0; y < renderBounds.Height; y++)
            {
                double runLeft, runRight;
                int runY = (int)(y + renderBounds.Y);

                // The row containing the centre line uses the full width, since that is the
                // ellipse's widest row.
                if (y + renderBounds.Y < centerY && y + 1 + renderBounds.Y >= centerY)
                {
                    // Cross the joint center.
                    runLeft = renderBounds.X;
                    runRight = renderBounds.Right;

                    if (!isFilled)
                    {
                        leftVertices.Add(new Point(clippedBounds.Left, runY));
                        rightVertices.Add(new Point(clippedBounds.Right, runY));
                    }
                }
                else
                {
                    double yValue;

                    // Above the centre the row's lower edge is used and below it the upper edge,
                    // i.e. the edge nearer the centre, so each row takes its widest extent within
                    // that row.
                    if (y + 1 + renderBounds.Y < centerY)
                    {
                        yValue = y + 1 + renderBounds.Y;
                    }
                    else
                    {
                        yValue = y + renderBounds.Y;
                    }

                    // Derived from canonical equation for ellipse:  ((x-h)^2/a^2 + (y-k)^2/b^2 = 1)
                    double yLocation;

                    // A zero-height ellipse would divide by zero in the formula below, so it is
                    // treated as a horizontal line of full half-width.
                    if (clippedBounds.Height == 0)
                    {
                        // Horizontal line.
                        yLocation = clippedBounds.Width / 2.0;
                    }
                    else
                    {
                        // Half-width at a given row: a * sqrt(1 - ((y - k) / b)^2); e.g. a=10,
                        // b=5, y-k=3 gives 10 * 0.8 = 8.
                        yLocation = (clippedBounds.Width / 2.0)
                            * Math.Sqrt(1 - (Math.Pow((yValue - centerY) / (clippedBounds.Height / 2.0), 2)));
                    }

                    double centralLeft = centerX - yLocation;
                    // Floor on the left and ceiling on the right widen the run to every pixel the
                    // ellipse touches, then clamp to the render area.
                    runLeft = Math.Max(renderBounds.Left, Math.Floor(centralLeft));

                    double centralRight = yLocation + centerX;
                    runRight = Math.Min(Math.Ceiling(centralRight), renderBounds.Right);

                    if (!isFilled)
                    {
                        // Outline mode keeps the exact edge positions, not the rounded run ends,
                        // for the polyline drawn later.
                        leftVertices.Add(new Point(centralLeft, runY));
                        rightVertices.Add(new Point(centralRight, runY));
                    }
                }

                // Rows starting at or past the right edge add no run.
                if (runLeft < boundsWidth)
                {
                    var width = (int)(runRight - runLeft);
                    int firstRunX = (int)Math.Floor(runLeft);

                    // Rows are derived from the clipped bounds, so this should not fire; it
                    // reports any rounding that escapes them.
                    if (runY >= boundsHeight) { throw new PixelsUtilitiesFailureException("runY exceeded pixel height while converting ellipse to runList"); }

                    if (isFilled)
                    {
                        results.Add(
                            new PixelRun(
                                firstRunX,
                                runY,
                                Math.Max(1, width)
                            ));
                    }
                }
            }

            // Outline mode returns runs traced from the edge points and ignores results, which is
            // empty here.
            if (!isFilled && leftVertices.Count > 0 && rightVertices.Count > 0)
            {
                // When the bottom tip is inside the layer, the left side is joined to the right
                // side's last point so the outline is closed at the bottom.
                if (layerBounds.Contains(new Point(centerX, geometry.Bounds.Bottom)))
                {
                    leftVertices.Add(rightVertices[rightVertices.Count - 1]);
                }

                // Likewise joins the two sides at the top tip when it is inside the layer.
                if (layerBounds.Contains(new Point(centerX, geometry.Bounds.Top)))
                {
                    leftVertices.Insert(0, rightVertices[0]);
                }

                IList<PixelRun> leftRunList = PolylineVertexToRunList(boundsWidth, boundsHeight, leftVertices);
                IEnumerable<Point> rightVerticesSink = rightVertices.Reverse();
                // The right side is reversed so it is traced bottom to top, and is only traced
                // when it has more than one point.
                if (rightVertices.Count > 1)
                {
                    IList<PixelRun> rightRunList = PolylineVertexToRunList(boundsWidth, boundsHeight, rightVerticesSink.ToList());

                    foreach (PixelRun r in rightRunList)
                    {
                        leftRunList.Add(r);
                    }
                }

                return leftRunList;
            }

            return results;
        }

        /// <summary>Converts the given polygon vertex to a list of PixelRun instances.</summary>
        /// <param name="boundsWidth">Width of the layer.</param>
        /// <param name="boundsHeight">Height of the layer.</param>
        /// <param name="points">The collection of polygon vertices.</param>
        /// <returns>A list of PixelRun macroblocks matched to the geometry provided.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ToRun")]
        public static IList<PixelRun> PolygonVertexToRunList(int boundsWidth, int boundsHeight, IEnumerable<Point> points)
        {
            if (points is null) { throw new ArgumentNullException(nameof(points)); }

            // An empty point list yields an empty run list, not null.
            if (!points.Any()) { return new List<PixelRun>(); }

            Point firstPoint = points.First();
            // With a single vertex, DefaultIfEmpty adds a segment back to the same point so the
            // figure is still valid.
            IEnumerable<LineSegment> segments = points.Skip(1).DefaultIfEmpty(firstPoint).Select(p => new LineSegment() { Point = p });

            PathFigure figure = new PathFigure(firstPoint, segments, true);
            // Nonzero fill fills self-overlapping parts of a polygon as well.
            PathGeometry geometry = new PathGeometry() { FillRule = FillRule.Nonzero };
            geometry.Figures.Add(figure);

            // Can still return null when the polygon lies wholly outside the layer, despite the
            // non-nullable return type.
            return PolygonGeometryToRunList(boundsWidth, boundsHeight, geometry);
        }

        /// <summary>Converts the given polygon geometry to a list of PixelRun instances.</summary>
        /// <param name="boundsWidth">Width of the layer.</param>
        /// <param name="boundsHeight">Height of the layer.</param>
        /// <param name="geometry">The geometry to convert to a list of PixelRun instances.</param>
        /// <returns>A list of PixelRun macroblocks matched to the geometry provided.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ToRun")]
        public static IList<PixelRun>? PolygonGeometryToRunList(int boundsWidth, int boundsHeight, Geometry geometry)
        {
            Rect bounds = geometry.Bounds;
            Rect layerBounds = new Rect(0d, 0d, boundsWidth, boundsHeight);

            if (!bounds.IntersectsWith(layerBounds)) { return null; }

            bounds.Intersect(layerBounds);

            RenderTargetBitmap bitmap = _RenderGeometryToBitmap(geometry, bounds);
            // Byte stride rounds bits per row up to whole bytes, e.g. 10 pixels at 32 bpp gives 40
            // bytes.
            int bitmapByteStride = ((int)bitmap.Width * bitmap.Format.BitsPerPixel + 7) / 8;
            byte[] pixelData = new byte[(int)bitmap.Height * bitmapByteStride];
            bitmap.CopyPixels(pixelData, bitmapByteStride, 0);

            // Only a plain translation is added to the sampled outline; other transform types are
            // ignored here.
            TranslateTransform? tgt = geometry.Transform as TranslateTransform;

            // The filled area alone can miss pixels on thin edges, so the sampled outline of the
            // first figure is painted over it before runs are extracted.
            if (geometry is PathGeometry pathGeometry)
            {
                IList<Point> sampledPoints = SamplePointsAlongPathFigure(boundsWidth, boundsHeight, pathGeometry.Figures[0]);
                if (!(tgt is null))
                {
                    for (int i = 0; i < sampledPoints.Count(); i++)
                    {
                        sampledPoints[i] = ApplyOffset(sampledPoints[i], tgt.X, tgt.Y);
                    }
                }

                IList<PixelRun> sampledRunList = PointsToRunList(sampledPoints);
                int bitmapTotalBytesPerPixel = (bitmap.Format.BitsPerPixel + 7) / 8;
                _RenderRunListToNormalizedPixelData(
                    bounds,
                    (int)bitmap.Width,
                    (int)bitmap.Height,
                    bitmapByteStride,
                    bitmapTotalBytesPerPixel,
                    pixelData,
                    sampledRunList);
            }

            // Runs are read back from the bitmap, so their position depends on the same floored
            // origin used when rendering.
            return _ConvertNormalizedPixelDataToRunList(bounds, bitmap, bitmapByteStride, pixelData);
        }

        private static void _RenderRunListToNormalizedPixelData(
            Rect runListBounds,
            int width,
            int height,
            int stride,
            int bytesPerPixel,
            IList<byte> pixelData,
            IEnumerable<PixelRun> runList)
        {
            // Bitmap pixel (0,0) matches the floored corner of the clipped bounds, so runs are
            // shifted by that much to index the buffer.
            int normalizedXOffset = (int)Math.Floor(runListBounds.X);
            int normalizedYOffset = (int)Math.Floor(runListBounds.Y);

            foreach (PixelRun run in runList)
            {
                int y = run.Y - normalizedYOffset;

                // Rows outside the bitmap are skipped.
                if (y < 0 || y >= height) { continue; }

                int rowOffset = y * stride;

                for (int x = run.X; x < run.X + run.Length; x++)
                {
                    int xOffset = x - normalizedXOffset;
                    // Columns outside the bitmap are skipped.
                    if (xOffset < 0 || xOffset >= width) { continue; }
                    int bitmapIndex = rowOffset + (xOffset * bytesPerPixel);
                    // Only the first byte of each pixel is set; with Pbgra32 that is blue, which
                    // is the channel read back below.
                    pixelData[bitmapIndex] = 255;
                }
            }
        }

        private static IList<PixelRun>? _ConvertNormalizedPixelDataToRunList(
            Rect runListBounds,
            BitmapSource bitmap,
            int pixelDataStride,
            IList<byte> pixelData)
        {
            if (bitmap is null || pixelData is null) { return null; }

            List<PixelRun> results = new List<PixelRun>();
            int bitmapTotalBytesPerPixel = (bitmap.Format.BitsPerPixel + 7) / 8;

            int normalizedXOffset = (int)Math.Floor(runListBounds.X);
            int normalizedYOffset = (int)Math.Floor(runListBounds.Y);

            for (int y = 0; y < bitmap.Height; y++)
            {
                bool inRun = false;
                int foundRunX = 0;
                int rowOffset = y * pixelDataStride;

                for (int x = 0; x < bitmap.Width; x++)
                {
                    // Reads only the first byte of each pixel; any non-zero value counts as
                    // inside.
                    byte intensity = pixelData[rowOffset + (x * bitmapTotalBytesPerPixel)];

                    if (!inRun && intensity != 0)
                    {
                        foundRunX = x;
                        inRun = true;
                    }
                    else if (inRun && intensity == 0)
                    {
                        // A run ends at the first zero pixel, so its length is x minus its start,
                        // shifted back to layer coordinates.
                        results.Add(new PixelRun(foundRunX + normalizedXOffset, y + normalizedYOffset, x - foundRunX));
                        inRun = false;
                    }
                }

                // Closes a run that reaches the right edge of the row.
                if (inRun) { results.Add(new PixelRun(foundRunX + normalizedXOffset, y + normalizedYOffset, (int)bitmap.Width - foundRunX)); }
            }

            return results;
        }

        private static RenderTargetBitmap _RenderGeometryToBitmap(Geometry geometry, Rect clippedGeometryBounds)
        {
            // Pixel-aligned size covering the clipped area, never less than 1 by 1 so
            // RenderTargetBitmap accepts it.
            int width = Math.Max(1, (int)(Math.Ceiling(clippedGeometryBounds.Right) - Math.Floor(clippedGeometryBounds.Left)));
            int height = Math.Max(1, (int)(Math.Ceiling(clippedGeometryBounds.Bottom) - Math.Floor(clippedGeometryBounds.Top)));

            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
            // Zero-width or zero-height shapes have no fill, so a thin pen gives them some
            // coverage; other shapes use fill only.
            Pen pen = new Pen(System.Windows.Media.Brushes.Blue, (clippedGeometryBounds.Width == 0 || clippedGeometryBounds.Height == 0) ? 0.2 : 0.0);
            TranslateTransform? geometryTransform = geometry.Transform as TranslateTransform;
            // Moves the clipped area's floored corner to bitmap (0,0), plus any translation the
            // geometry already has.
            TranslateTransform translation = new TranslateTransform(-Math.Floor(clippedGeometryBounds.X), -Math.Floor(clippedGeometryBounds.Y));
            if (!(geometryTransform is null))
            {
                translation.X += geometryTransform.X;
                translation.Y += geometryTransform.Y;
            }

            // Works on a copy so the caller's geometry keeps its own transform.
            Geometry normalizedGeometry = geometry.CloneCurrentValue();
            normalizedGeometry.Transform = translation;

            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();
            drawingContext.DrawGeometry(System.Windows.Media.Brushes.Blue, pen, normalizedGeometry);
            drawingContext.Close();

            bitmap.Render(drawingVisual);
            return bitmap;
        }

        private static IEnumerable<Point> _SamplePointsAlongPolyline(int boundsWidth, int boundsHeight, IEnumerable<Point> polylinePoints)
        {
            if (polylinePoints is null) { throw new ArgumentNullException(nameof(polylinePoints)); }

            if (!polylinePoints.Any()) { return new List<System.Windows.Point>(); }

            Point firstPoint = polylinePoints.First();
            // With a single point, DefaultIfEmpty pairs it with itself so that one pixel is still
            // sampled.
            IEnumerable<Point> endPoints = polylinePoints.Skip(1).DefaultIfEmpty(firstPoint);

            return _PolylineToPixelPoints(boundsWidth, boundsHeight, firstPoint, endPoints);
        }

        /// <summary>Samples points along the given Polyline geometry.</summary>
        /// <param name="boundsWidth">Normalized width of points.</param>
        /// <param name="boundsHeight">Normalized height of points.</param>
        /// <param name="pathFigure">The path figure containing the Polyline geometry to sample the vertices of.</param>
        /// <returns>Enumeration of points within the given Polyline geometry.</returns>
        public static IList<Point> SamplePointsAlongPathFigure(int boundsWidth, int boundsHeight, PathFigure pathFigure)
        {
            if (pathFigure is null) { throw new ArgumentNullException(nameof(pathFigure)); }

            Point startPoint = pathFigure.StartPoint;
            // Only line segments are sampled; curves and other segment types are dropped, and an
            // empty figure samples just its start point.
            IEnumerable<Point> endPoints = pathFigure.Segments.OfType<LineSegment>().Select(s => s.Point).DefaultIfEmpty(startPoint);

            return _PolylineToPixelPoints(boundsWidth, boundsHeight, startPoint, endPoints);
        }

        private static IList<Point> _PolylineToPixelPoints(int boundsWidth, int boundsHeight, Point startPoint, IEnumerable<Point> endPoints)
        {
            List<Point> points = new List<Point>();

            foreach (Point endPoint in endPoints)
            {
                // All segments share one list, so pixels at shared vertices are added once; points
                // outside the image are dropped.
                SamplePixelPointsAlongLine(boundsWidth, boundsHeight, startPoint, endPoint, false, points);
                startPoint = endPoint;
            }

            return points;
        }

        /// <summary>Converts the given polyline geometry to a list of PixelRun instances.</summary>
        /// <param name="boundsWidth">Width of the layer.</param>
        /// <param name="boundsHeight">Height of the layer.</param>
        /// <param name="vertex">The polyline vertex to convert to a list of PixelRun instances.</param>
        /// <returns>A list of PixelRun macroblocks matched to the geometry provided.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ToRun")]
        public static IList<PixelRun> PolylineVertexToRunList(
            int boundsWidth,
            int boundsHeight,
            IList<Point> vertex)
        {
            if (vertex is null || vertex.Count <= 0) { throw new ArgumentException("Invalid polyline vertex"); }

            // vertex[0] is both the start and the first end, so the first segment has zero length
            // and only records the start pixel.
            IList<Point> coveredPixels = _PolylineToPixelPoints(boundsWidth, boundsHeight, vertex[0], vertex);

            return PointsToRunList(coveredPixels);
        }

        /// <summary>Obtains the height and pixel count of the given run list.</summary>
        /// <param name="runList">The run list to get the height of.</param>
        /// <param name="height">The [out] height of all of the runs within the given run list.</param>
        /// <param name="pixelCount">The pixel count of the pixels.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        public static void CalculateRunListHeightAndPixelCount(IEnumerable<PixelRun> runList, out int height, out int pixelCount)
        {
            if (runList is null) { throw new ArgumentNullException(nameof(runList)); }

            pixelCount = 0;

            // Count() may walk the whole sequence once more before the loop below.
            if (runList.Count() == 0)
            {
                height = 0;
                return;
            }

            int minY = int.MaxValue;
            int maxY = int.MinValue;

            foreach (PixelRun run in runList)
            {
                pixelCount += run.Length;
                if (run.Y < minY) { minY = run.Y; }
                if (run.Y > maxY) { maxY = run.Y; }
            }

            // Height covers every row from lowest to highest, including empty rows between, e.g. Y
            // 2..5 gives 4.
            height = maxY - minY + 1;
        }

        /// <summary>Converts the given collection of points to a list of PixelRun instances.</summary>
        /// <param name="points">The list of horizontal points to convert to PixelRuns.</param>
        /// <returns>List of PixelRuns generated from the given points.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ToRun")]
        public static IList<PixelRun> PointsToRunList(IEnumerable<Point> points)
        {
            // Casting to int rounds toward zero, so negative fractional coordinates move toward
            // zero rather than flooring.
            List<PixelPoint> coveredPoints = points
                .Select(p => new PixelPoint((int)p.X, (int)p.Y))
                .ToList();

            // Grouping into runs relies on this sort putting points of the same row next to each
            // other in rising X; duplicates break a run.
            coveredPoints.Sort();

            List<PixelRun> rle = new List<PixelRun>();

            if (coveredPoints.Count > 0)
            {
                int runStart = coveredPoints[0].X;
                int runY = coveredPoints[0].Y;
                int runLength = 0;

                foreach (PixelPoint point in coveredPoints)
                {
                    // A point extends the run only on the same row and directly after its last
                    // pixel.
                    if (runY == point.Y && runStart + runLength == point.X)
                    {
                        runLength++;
                        continue;
                    }
                    else
                    {
                        rle.Add(new PixelRun(runStart, runY, runLength));
                        runY = point.Y;
                        runStart = point.X;
                        runLength = 1;
                    }
                }

                rle.Add(new PixelRun(runStart, runY, runLength));
            }

            return rle;
        }

        /// <summary>Converts the given list of polygon and polyline point lists to a Pixels8 mask.</summary>
        /// <param name="width">The width of the destination mask.</param>
        /// <param name="height">The height of the destination mask.</param>
        /// <param name="polygonPoints">
        /// List of point lists to convert to mask.
        /// This collection will be parsed and converted to a list of PixelRun instances,
        /// then filled in on the returned mask.
        /// </param>
        /// <param name="polylinePoints">List of polyline point lists whose sampled points will be filled in on the returned mask.</param>
        /// <returns>The resulting mask.</returns>
        [CLSCompliant(false)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public static Pixels8 PointListsToMask(
            int width,
            int height,
            IEnumerable<IEnumerable<Point>> polygonPoints,
            IEnumerable<IEnumerable<Point>> polylinePoints)
        {
            // Non-positive sizes return null instead of an empty mask.
            if (width <= 0 || height <= 0) { return null; }

            Pixels8 result = new Pixels8(width, height, IntPtr.Zero);
            // The mask starts all zero, so only covered pixels end up at 255.
            PixelOperations.ZeroPixels(result);

            if (polygonPoints != null)
            {
                // Polygons entirely outside the mask give null and are skipped.
                var polygonPointsRunLists = polygonPoints.Select(p => PolygonVertexToRunList(width, height, p)).Where(r => !(r is null));

                foreach (IList<PixelRun> runs in polygonPointsRunLists)
                {
                    _FillRunsInMask(result, runs);
                }
            }

            if (polylinePoints != null)
            {
                // Polylines are filled pixel by pixel from their sampled points, not as runs.
                IEnumerable<IEnumerable<Point>> pointsListsAlongPolylines = polylinePoints.Select(p => _SamplePointsAlongPolyline(width, height, p)).Where(r => !(r is null));
                foreach (IEnumerable<Point> pointsAlongPolyline in pointsListsAlongPolylines)
                {
                    _FillPointsInMask(result, pointsAlongPolyline);
                }
            }

            return result;
        }

        /// <summary>Paints the to-mask'ed regions in the given pixels to the given brightness value.</summary>
        /// <param name="pixels">The pixels to paint.</param>
        /// <param name="pixelRuns">Run of pixels to edit.</param>
        /// <param name="intensity">The intensity of the paintbrush effect.</param>
        public static unsafe void PaintRunListInPixels(Pixels16 pixels, IList<PixelRun> pixelRuns, int intensity)
        {
            int x, runLength;
            // Null runs and rows outside the image are skipped.
            foreach (PixelRun run in pixelRuns.Where(r => r != null && r.Y >= 0 && r.Y < pixels.Height))
            {
                x = run.X;
                runLength = run.Length;

                // Runs starting left of the image are trimmed; if the run lies wholly left, its
                // length becomes zero or less and nothing is painted.
                if (x < 0)
                {
                    runLength += x;
                    x = 0;
                }

                ushort* bitmap = pixels[run.Y];

                for (; runLength > 0 && x < pixels.Width; x++, runLength--)
                {
                    // Intensity is clamped to 0..65535 so it fits the 16-bit pixel.
                    bitmap[x] = (ushort)Math.Max(Math.Min(intensity, ushort.MaxValue), 0);
                }
            }
        }

        private static unsafe void _FillPointsInMask(Pixels8 mask, IEnumerable<Point> points)
        {
            int x, y;

            foreach (Point point in points)
            {
                x = (int)point.X;
                y = (int)point.Y;

                // Points outside the mask are ignored rather than written out of range.
                if (x >= 0 && x < mask.Width && y >= 0 && y < mask.Height)
                {
                    mask[y][x] = 255;
                }
            }
        }

        private static unsafe void _FillRunsInMask(Pixels8 mask, IEnumerable<PixelRun> runs)
        {
            int x, runLength;

            foreach (PixelRun run in runs.Where(r => r != null && r.Y >= 0 && r.Y < mask.Height))
            {
                x = run.X;
                runLength = run.Length;

                // Trims the part of a run left of the mask, as in PaintRunListInPixels.
                if (x < 0)
                {
                    runLength += x;
                    x = 0;
                }

                byte* bitmap = mask[run.Y];

                // Writing stops at the right edge, so long runs cannot run past the row.
                for (; runLength > 0 && x < mask.Width; x++, runLength--)
                {
                    bitmap[x] = 255;
                }
            }
        }
    }
}
