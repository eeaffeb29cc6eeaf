using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using BelleRo.Globals;
using BelleRo.Utilities;
using BelleRo.Utilities.Image;

namespace BelleRo.NX.DataVisualizationControls
{
    /// <summary>
    /// Turns drawn regions into object segmentations that are numbered per plane.
    /// </summary>
    public static class SegmentationUtilities
    {
        #region private methods
        private static readonly StatusOutput.IStatusLog s_log = StatusOutput.StatusOutputManager.GetLoggerByType(typeof(RegionManager));

        /// <summary>
        /// Convert given a pathFigure into an ObjectSegmentation, using the given parameters. This function was 
        /// created for polygon and freehand regions
        /// </summary>
        /// <param name="regionManager"></param>
        /// <param name="pathFigure">
        /// pathFigure corresponds to the region geometry figure that will be turned into an
        /// ObjectSegmentation
        /// </param>
        /// <param name="objectNumber">Argument used to create the segmentation</param>
        /// <param name="transform"> transform of the origin</param>
        /// <returns></returns>
        private static ObjectSegmentation _PathFigureToObjectSegmentation(IRegionManager regionManager,
            PathFigure pathFigure, int objectNumber, TranslateTransform transform)
        {
            // Sampling takes the figure's own coordinates, so a translation left by a drag is
            // applied to the figure before it is sampled and clipped to the image.
            if (transform != null)
            {
                var translatedFigure = new PathFigure { StartPoint = RunListUtilities.ApplyOffset(pathFigure.StartPoint, transform.X, transform.Y) };
                foreach (LineSegment lineSegment in pathFigure.Segments.OfType<LineSegment>())
                {
                    translatedFigure.Segments.Add(new LineSegment(RunListUtilities.ApplyOffset(lineSegment.Point, transform.X,
                                                                                               transform.Y), true));
                }
                pathFigure = translatedFigure;
            }
            IList<Point> lineSegmentPointList = RunListUtilities.SamplePointsAlongPathFigure(regionManager.SourcePixelsWidth,
                                                        regionManager.SourcePixelsHeight,  pathFigure);
            return _PointListToSegmentation(lineSegmentPointList, objectNumber);
        }

        /// <summary>    
        /// Generates a segmentation from a list of points. Will only work properly if the points are reasonably
        /// close to each other.
        /// 
        /// Returns null if the region creates no segmentation that the segmentation manager can properly deal with.
        /// </summary>
        /// <param name="unsortedPoints">The region that will be turned into an ObjectSegmentation</param>
        /// <param name="objectNumber">The number to give the segmentation</param>
        /// <returns>An ObjectSegmentation or null</returns>
        private static ObjectSegmentation _PointListToSegmentation(IEnumerable<Point> unsortedPoints, int objectNumber)
        {
            //check if the lineRegion is null
            if (unsortedPoints == null)
            {
                return null;
            }

            // Converting points to runs assumes adjacent points are about a pixel apart, which the
            // sampling above provides.
            IList<PixelRun> runList = RunListUtilities.PointsToRunList(unsortedPoints);

            //check if the run list if there are no runs in run list then return null
            if (runList.Count == 0)
            {
                return null;
            }

            //return the object segmentation obtained from the above run list
            return new ObjectSegmentation(objectNumber, SegmentationType.Normal, FeatureColor.CellArea, runList);
        }

        /// <summary>
        /// Converts a line region into a segmentation
        /// </summary>
        /// <param name="regionManager"></param>
        /// <param name="lineRegion">The region that will be turned into an ObjectSegmentation</param>
        /// <param name="objectNumber">The number to give the segmentation</param>
        /// <returns>An ObjectSegmentation or null</returns>
        private static ObjectSegmentation _LineRegionToObjectSegmentation(IRegionManager regionManager, LineRegion lineRegion, int objectNumber)
        {
            //exception if the passed lineRegion is null
            if (lineRegion == null)
            {
                throw new ArgumentNullException("lineRegion");
            }

            // Dragging a region can leave a TranslateTransform on its geometry instead of moving
            // its points, so the line ends are offset by hand here.
            var transform = lineRegion.RegionGeometryDrawing.Geometry.Transform as TranslateTransform;

            //the points/vertexes of the line are obtained
            var start = new Point(lineRegion.Line.StartPoint.X, lineRegion.Line.StartPoint.Y);
            var end = new Point(lineRegion.Line.EndPoint.X, lineRegion.Line.EndPoint.Y);

            //transform the vertex on the basis of the translation
            if (transform != null)
            {
                start = RunListUtilities.ApplyOffset(start, transform.X, transform.Y);
                end = RunListUtilities.ApplyOffset(end, transform.X, transform.Y);
            }

            //sample pixel points along the line
            var lineSegmentPointList = new List<Point>();
            RunListUtilities.SamplePixelPointsAlongLine(regionManager.SourcePixelsWidth,
                                               regionManager.SourcePixelsHeight, start, end, false, lineSegmentPointList);
            //convert the points obtained from sampling to segmentation
            return _PointListToSegmentation(lineSegmentPointList, objectNumber);
        }

        /// <summary>
        /// Convert an area region (Ellipse/Rectangle/Polygon) into an ObjectSegmentation
        /// </summary>
        /// <param name="regionManager"></param>
        /// <param name="region">The region to convert into an ObjectSegmentation</param>
        /// <param name="objectNumber">The number to apply to the object</param>
        /// <returns>An ObjectSegmentation or null</returns>
        private static ObjectSegmentation _RegionAreaToObjectSegmentation(IRegionManager regionManager, RegionBase region, int objectNumber)
        {
            IList<PixelRun> runList = null;

            var rectRegion = region as RectangleRegion;
            var ellipseRegion = region as EllipseRegion;
            var polyRegion = region as PolygonRegion;

            if (rectRegion != null)
            {
                runList = rectRegion.ToRunList(regionManager.SourcePixelsWidth, regionManager.SourcePixelsHeight);
            }
            else if (ellipseRegion != null)
            {
                runList = ellipseRegion.ToRunList(regionManager.SourcePixelsWidth, regionManager.SourcePixelsHeight);
            }
            else if (polyRegion != null)
            {
                runList = polyRegion.ToRunList(regionManager.SourcePixelsWidth, regionManager.SourcePixelsHeight);
            }

            // Null and empty run lists are treated the same, meaning the region covered no pixels
            // inside the image.
            if (runList == null || runList.Count == 0)
            {
                s_log.DebugFormat(CultureInfo.InvariantCulture, "Null runList with region bounding X={0}; Y={1}, Width={2}; Height ={3}", region.RegionGeometryDrawing.Bounds.X, region.RegionGeometryDrawing.Bounds.Y, region.RegionGeometryDrawing.Bounds.Width, region.RegionGeometryDrawing.Bounds.Height);
                s_log.DebugFormat(CultureInfo.InvariantCulture, "Is region a ellipse = {0}", !(ellipseRegion == null));
                return null;
            }

            return new ObjectSegmentation(objectNumber, SegmentationType.Normal, FeatureColor.CellArea, runList);
        }
        
        #endregion

        #region public static methods
        /// <summary>
        /// Given a RegionManager, create a PixelMask from the set of PixelSetRegions associated with the RegionManager.
        /// </summary>
        /// <param name="regionManager"></param>
        /// <returns></returns>
        public static Pixels GetPixelSetMask(RegionManager regionManager)
        {
            if (regionManager == null)
            {
                throw new ArgumentNullException("regionManager");
            }

            return regionManager.GeneratePixelSetMask();
        }

        /// <summary>
        /// Given a RegionManager, converts all of the regions contained therein into Segmentations.
        /// </summary>
        /// <param name="regionManager"></param>
        /// <returns></returns>
        /// <exception cref="DataVisualizationControlsFailureException"></exception>
        public static PlaneSegmentation GeneratePlaneSegmentation(RegionManager regionManager)
        {
            // Only a zero width together with a zero height counts as having no image. A single
            // zero dimension passes this check.
            if ((regionManager.SourcePixelsHeight == 0) && (regionManager.SourcePixelsWidth == 0))
            {
                throw new DataVisualizationControlsFailureException("GeneratePlaneSegmentation called without an image (width and height are zero)");
            }
            PlaneSegmentation segPlane = PlaneSegmentation.Create(regionManager.SourcePixelsWidth, regionManager.SourcePixelsHeight);
            // Object ids start at 1 and advance only when a segmentation is added, so the numbers
            // stay consecutive when regions are skipped.
            int objectId = 1;

            s_log.DebugFormat(CultureInfo.InvariantCulture, "Entered GeneratePlaneSegmentation, with {0} regions", regionManager.RegionList.Count);

            IList<RegionBase> regionList = regionManager.GetMeasurementRegionList();
            foreach (RegionBase region in regionList)
            {
                ObjectSegmentation segmentation = GenerateRegionSegmentation(regionManager, region, objectId);
                if (segmentation != null)
                {
                    segPlane.AddObject(segmentation);
                    objectId++;
                }
            }
            return segPlane;
        }

        /// <summary>
        /// Converts a region into an ObjectSegmentation
        /// </summary>
        /// <param name="regionManager"></param>
        /// <param name="region">The region to convert into an ObjectSegmentation</param>
        /// <param name="objectId">The number to apply to the segmentation to the segmentation</param>
        /// <returns>Either an ObjectSegmentation or null</returns>
        public static ObjectSegmentation GenerateRegionSegmentation(IRegionManager regionManager, RegionBase region, int objectId)
        {
            // Pixel-set regions are never segmented here, because GetPixelSetMask handles them as
            // a mask instead.
            if ((region is PixelSetRegion))
            {
                return null;
            }

            ObjectSegmentation segmentation = null;

            if (region.IsAnArea)
            {
                segmentation = _RegionAreaToObjectSegmentation(regionManager, region, objectId);
            }
            else
            {
                var lineRegion = region as LineRegion;

                if (lineRegion != null)
                {
                    s_log.Debug("Region is a line, creating segmentation");
                    segmentation = _LineRegionToObjectSegmentation(regionManager, lineRegion, objectId);

                    string log = segmentation == null ? "Segmentation is null" : "Found segmentation";

                    s_log.Debug(log);
                }
                else
                {
                    PathFigure pathFigure = null;
                    var multiRegion = region as MultilineRegion;
                    var freehandRegion = region as FreehandLineRegion;
                    // Only the first figure of a multiline or freehand geometry is sampled. Any
                    // other non-area region type gives null.
                    var transform = region.RegionGeometryDrawing.Geometry.Transform as TranslateTransform;

                    if (multiRegion != null)
                    {
                        pathFigure = multiRegion.PathGeometry.Figures[0];
                    }
                    else if (freehandRegion != null)
                    {
                        pathFigure = freehandRegion.PathGeometry.Figures[0];
                    }

                    if (pathFigure != null)
                    {
                        segmentation = _PathFigureToObjectSegmentation(regionManager, pathFigure, objectId, transform);
                    }
                }
            }
            return segmentation;
        }

        #endregion
    }
}
