using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Linq;

namespace BelleRo.Utilities.Image
{
    /// <summary>
    /// The class to hold methods required for morphometry calculations.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Morphometry")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification="Reviewed. Suppression is OK here.")]
    public partial class MorphometryCalculations
    {
        #region private constants and variables
        // Even though there is no index out of range value for measurement count,
        // this constant value helps in making arrays, ans should only be modified
        // if new measurements are allowed via the AddMeasurement method
        private const int _MeasurementDataLogCount = 28;

        // The names of the measurement columns, in the order of the measurement values
        private static readonly Collection<string> s_columnNames = new Collection<string>
        {
            UserStrings.ObjectID,
            UserStrings.TotalArea,
            UserStrings.HoleArea,
            UserStrings.ObjectArea,
            UserStrings.RelativeHoleArea,
            UserStrings.StandardAreaCount,
            UserStrings.Width,
            UserStrings.Height,
            UserStrings.CentroidX,
            UserStrings.CentroidY,
            UserStrings.IntensityCenterX,
            UserStrings.IntensityCenterY,
            UserStrings.IntegratedIntensity,
            UserStrings.AverageIntensity,
            UserStrings.IntensityStdDev,
            UserStrings.MinIntensity,
            UserStrings.MaxIntensity,
            UserStrings.Perimeter,
            UserStrings.ShapeFactor,
            UserStrings.FiberLength,
            UserStrings.FiberBreadth,
            UserStrings.Length,
            UserStrings.Orientation,
            UserStrings.Breadth,
            UserStrings.EllFormFactor,
            UserStrings.PixelCentroidX,
            UserStrings.PixelCentroidY,
            UserStrings.LineLength
        };

        // The x offsets of the eight neighbours of a pixel, clockwise starting at x-1
        private static readonly int[] s_eightNeighborOffsetsX = new[] { -1, -1, 0, 1, 1, 1, 0, -1 };

        // The y offsets of the eight neighbours of a pixel, clockwise starting at x-1
        private static readonly int[] s_eightNeighborOffsetsY = new[] { 0, 1, 1, 1, 0, -1, -1, -1 };
        #endregion

        /// <summary>
        /// Gets or sets the calibrated x value of the image.
        /// </summary>
        /// <value>The calibration x.</value>
        private double _CalibrationX { get; set; }

        /// <summary>
        /// Gets or sets the value of calibrated Y value of the image.
        /// </summary>
        /// <value>The calibration y.</value>
        private double _CalibrationY { get; set; }

        #region public methods
        /// <summary>
        /// Calculates the object contour vertexes.
        /// </summary>
        /// <param name="objectSegmentation">The object segmentation.</param>
        /// <returns></returns>
        public static Collection<Point> CalculateObjectContourVertexes(IEnumerable<PixelRun> objectSegmentation)
        {
            // List of all points of Jordon curve of the object 
            Stack<PixelPoint> listQuarterPixelIteratedOutlinePoints;

            // List of only the selected vertexes of the polygon as detected by the Moore's neighbourhood algorithm
            Stack<PixelPoint> listOfContourPoints;

            var listOfOutlinePoints = new Collection<Point>();

            // Only the vertex stack is used here; the full outline stack is discarded.
            _FindObjectOutline(objectSegmentation, out listQuarterPixelIteratedOutlinePoints, out listOfContourPoints);

            foreach (PixelPoint point in listOfContourPoints)
            {
                // Contour pixels are integer indices; adding 0.5 puts each vertex at the pixel
                // centre. CalculateLengthAndBreadth truncates such points back to the same integer
                // pixel.
                listOfOutlinePoints.Add(new Point(point.X + 0.5, point.Y + 0.5));
            }

            return listOfOutlinePoints;
        }

        /// <summary>
        /// Gets the column names of the list of measurements.
        /// </summary>
        public static Collection<string> ColumnNames
        {
            get { return s_columnNames; }
        }

        // Required for ReflectionUtilities.ConvertPropertiesToObjectArray
        /// <summary>
        /// The object Id column name. This as well as ColumnNames are required for ReflectionUtilities.ConvertPropertiesToObjectArray
        /// </summary>
        /// <value>The name of the object ID column.</value>
        public static string ObjectIdColumnName { get { return UserStrings.ObjectID; } }

        /// <summary>
        /// Measure objects of one image.
        /// </summary>
        /// <param name="pixels">The image.</param>
        /// <param name="objectDefinition">The definition of the columns.</param>
        /// <param name="objectID">The object ID.</param>
        /// <param name="isIntensityOnly">if set to <c>true</c> then
        /// Calculate intensity related parameters only.</param>
        /// <param name="standardArea">The standard area in physical unit.</param>
        /// <param name="calibrationX">The calibration X of the image.</param>
        /// <param name="calibrationY">The calibration Y of the image.</param>
        /// <param name="offsetX">The x offset of the object image compared to the root image.</param>
        /// <param name="offsetY">The y offset of the object image compared to the root image.</param>
        /// <returns>The measurement values in double.</returns>
        /// <exception cref="PixelsUtilitiesFailureException">This exception will be thrown if the selected image is null
        /// or if the Pixel objects cannot create a PixelsAccessor object</exception>
        public double[] MeasureObject(BelleRo.Utilities.BaseTypes.IPixels pixels,
                                      ObjectSegmentation objectDefinition,
                                      int objectID,
                                      bool isIntensityOnly,
                                       double standardArea,
                                      double calibrationX, double calibrationY,
                                      int offsetX, int offsetY)
        {
            // Only support Pixels16 now
            Pixels16 pixels16 = pixels as Pixels16;
            // Only Pixels16 images are accepted; other pixel types throw before any measurement is
            // made.
            if (pixels16 == null)
            {
                throw new PixelsUtilitiesFailureException("Only 16 bit pixels is supported by this method");
            }

            if (objectDefinition == null)
            {
                throw new ArgumentNullException("objectDefinition");
            }

            // Initialize
            _CalibrationX = calibrationX;
            _CalibrationY = calibrationY;
            // The array size must match the number of column names and the MeasurementItem
            // indexes. Values that are not computed stay 0.
            var measurementData = new double[_MeasurementDataLogCount];

            // Get all list of runs
            var objectSegmentation = objectDefinition.GetFeatureRunList(SegmentationType.ShapeCellArea);
            var holeSegmentation = objectDefinition.GetFeatureRunList(SegmentationType.ShapeParisHoles);
            if (objectSegmentation == null)
            {
                throw new PixelsUtilitiesFailureException("Object Segmentation is null");
            }

            // Calculate hole area (number of runs)
            var holes = 0;
            if (holeSegmentation != null)
            {
                holes = _CalculateRunListArea(holeSegmentation);
            }
            // Hole area is a count of pixels, calibrated by X times Y. When there is no hole
            // segmentation it is 0.
            measurementData[(int)MeasurementItem.HoleArea] = _CalibratedArea(holes);

            // Calculate area (number of runs), intensity and centroid
            _CalculateAreaIntensityAndCentroid(pixels16, objectSegmentation, measurementData, offsetX, offsetY);

            // calculate rest of the parameters if isIntensityOnly is off
            // Note: make sure that calibration related multiplications is 
            // by the calibrated X or Y valuesis done only at the last step
            // so that it is immediate how they are used
            measurementData[(int)MeasurementItem.ObjectID] = objectID;
            var boundingRectangle = objectDefinition.BoundingRectangle;

            if (!isIntensityOnly)
            {
                // The bounding rectangle's Width and Height count pixel steps, so one pixel is
                // added to count both end pixels.
                measurementData[(int)MeasurementItem.Width] = _CalibratedX(boundingRectangle.Width + 1);
                measurementData[(int)MeasurementItem.Height] = _CalibratedY(boundingRectangle.Height + 1);

                // Calculate the total area
                measurementData[(int)MeasurementItem.TotalArea] = measurementData[(int)MeasurementItem.ObjectArea] + measurementData[(int)MeasurementItem.HoleArea];

                // Calculate the relative hole area
                measurementData[(int)MeasurementItem.RelativeHoleArea] = measurementData[(int)MeasurementItem.HoleArea] / measurementData[(int)MeasurementItem.TotalArea];

                // Calculate the relative object area
                measurementData[(int)MeasurementItem.StandardAreaCount] = Math.Round((measurementData[(int)MeasurementItem.ObjectArea] / standardArea), 0);

                // Calibrate  centroid x and y
                measurementData[(int)MeasurementItem.CentroidX] = _CalibratedX(measurementData[(int)MeasurementItem.PixelCentroidX]);
                measurementData[(int)MeasurementItem.CentroidY] = _CalibratedY(measurementData[(int)MeasurementItem.PixelCentroidY]);

                // Calculate the rest of the parameters                
                _CalculateShapeParameters(objectSegmentation, measurementData);           
            }

            return measurementData;
        }

        /// <summary>
        /// Calculates the shape parameters.
        /// </summary>
        /// <param name="objectSegmentation">The object segmentation.</param>
        /// <param name="objectMeasurements">The object measurements.</param>
        private void _CalculateShapeParameters(IEnumerable<PixelRun> objectSegmentation, IList<double> objectMeasurements)
        {
            // List of all points of Jordon curve of the object 
            Stack<PixelPoint> listQuarterPixelIteratedOutlinePoints;

            // List of only the selected vertexes of the polygon as detected by the Moore's neighbourhood algorithm
            Stack<PixelPoint> listOfContourPoints;

            _FindObjectOutline(objectSegmentation, out listQuarterPixelIteratedOutlinePoints, out listOfContourPoints);
            int outlinePointsCount = listQuarterPixelIteratedOutlinePoints.Count;
            if (outlinePointsCount == 0)
            {
                throw new PixelsUtilitiesFailureException("no object outline point found");
            }

            // calculate Perimeter 
            double perimeter = _MeasurePerimeter(listQuarterPixelIteratedOutlinePoints);
            objectMeasurements[(int)MeasurementItem.Perimeter] = perimeter;

            // calculate shape factor
            // 4 * pie * Area / (Perimeter * Perimeter)
            // Divisor cannot to zero. at the minimum, it will be 1
            objectMeasurements[(int)MeasurementItem.ShapeFactor] = Math.Min(1.0, (Math.PI * 4 * objectMeasurements[(int)MeasurementItem.TotalArea]) / (perimeter * perimeter));

            // calculate ELL form factor
            double ellFormRoot = perimeter * perimeter - 16 * objectMeasurements[(int)MeasurementItem.ObjectArea];
            ellFormRoot = (ellFormRoot > 0 ? Math.Sqrt(ellFormRoot) : 0);

            objectMeasurements[(int)MeasurementItem.FiberLength] = (perimeter + ellFormRoot) / 4;
            objectMeasurements[(int)MeasurementItem.FiberBreadth] = (perimeter - ellFormRoot) / 4;

            // Make a list of convex hull points (world points) from the outline pixels
            List<PixelPoint> listOfConvexHullPoints;
            _CalculateConvexHull(listOfContourPoints, out listOfConvexHullPoints);

            // calculate length
            int selectedVertexIndex1, selectedVertexIndex2;
            var length = _CalculateObjectLength(listOfConvexHullPoints, out selectedVertexIndex1, out selectedVertexIndex2);
            objectMeasurements[(int)MeasurementItem.Length] = length;

            // calculate breadth and orientation
            double orientation = 0;
            var breadth = _CalculateBreadthAndOrientation(listOfConvexHullPoints, selectedVertexIndex1, selectedVertexIndex2, ref orientation);
            objectMeasurements[(int)MeasurementItem.Orientation] = orientation;
            objectMeasurements[(int)MeasurementItem.Breadth] = breadth;

            // calculate eff form factor
            // object Length / Object Breadth
            objectMeasurements[(int)MeasurementItem.EllFormFactor] = length / breadth;
        }

        /// <summary>
        /// Returns the perimeter of the outline points.
        /// </summary>
        /// <param name="outlinePoints">The outline points of the image.</param>
        /// <returns></returns>
        private double _MeasurePerimeter(Stack<PixelPoint> outlinePoints)
        {
            if (outlinePoints.Count == 0)
            {
                return 0;
            }

            // A single outline point gives an uncalibrated perimeter of 1.
            double distance = 1;
            if (outlinePoints.Count > 1)
            {
                // Loop through points and get total distance by adding distance between two adjacent points

                // Initialize
                var initialOutlinePoint = outlinePoints.Peek();
                int count = 0;
                int totalXSteps = 0;
                int totalYSteps = 0;
                int totalDiagonalSteps = 0;

                // Copy initial point to a new point in a new
                PixelPoint previousOutlinePoint = new PixelPoint(initialOutlinePoint.X, initialOutlinePoint.Y);
                foreach (var currentOutlinePoint in outlinePoints)
                {
                    if (count >= 1)
                    {
                        // Each step between consecutive outline pixels is counted once as
                        // horizontal, vertical or diagonal. A repeated pixel (zero difference)
                        // adds nothing.
                        _CalculateHorizonVerticalAndDiagonalSteps(currentOutlinePoint, previousOutlinePoint, ref totalXSteps, ref totalYSteps, ref totalDiagonalSteps);
                        previousOutlinePoint.X = currentOutlinePoint.X;
                        previousOutlinePoint.Y = currentOutlinePoint.Y;
                    }
                    count++;
                }
                // The outline is closed by adding the step from the last pixel back to the first.
                _CalculateHorizonVerticalAndDiagonalSteps(initialOutlinePoint, previousOutlinePoint, ref totalXSteps, ref totalYSteps, ref totalDiagonalSteps);

                // Apply calibration
                distance = _CalibratedX(totalXSteps) + _CalibratedY(totalYSteps) + totalDiagonalSteps * Math.Sqrt(_CalibrationX * _CalibrationX + _CalibrationY * _CalibrationY);
            }
            return distance;
        }

        private static void _CalculateHorizonVerticalAndDiagonalSteps(PixelPoint point2, PixelPoint point1, ref int xSteps, ref int ySteps, ref int diagonalSteps)
        {
            var diffX = point2.X - point1.X;
            var diffY = point2.Y - point1.Y;
            if (diffX.Equals(0) && !diffY.Equals(0))
            {
                ySteps = ySteps + 1;
            }
            if (!diffX.Equals(0) && diffY.Equals(0))
            {
                xSteps = xSteps + 1;
            }

            if (!diffX.Equals(0) && !diffY.Equals(0))
            {
                diagonalSteps = diagonalSteps + 1;
            }
        }

        /// <summary>
        /// Filters the object segmentations by size.
        /// </summary>
        /// <param name="objectSegmentations">The object segmentations.</param>
        /// <param name="minPixelSize">Minimum size of the pixel.</param>
        /// <returns></returns>
        public static Dictionary<int, ObjectSegmentation> FilterObjectSegmentationsBySize(Dictionary<int, ObjectSegmentation> objectSegmentations, int minPixelSize)
        {
            var filteredObjects = new Dictionary<int, ObjectSegmentation>();
            foreach (var objectSeg in objectSegmentations)
            {
                // Objects are kept when their pixel count is at least minPixelSize; equal sizes
                // pass. Keys are copied unchanged.
                var objectArea = _CalculateRunListArea(objectSeg.Value.GetFeatureRunList(SegmentationType.ShapeCellArea));
                if (objectArea >= minPixelSize)
                {
                    filteredObjects.Add(objectSeg.Key, objectSeg.Value);
                }
            }
            return filteredObjects;
        }
        #endregion

        #region private helper methoods

        /// <summary>
        /// Calculates the area of the run list.
        /// </summary>
        /// <param name="runList">The run list.</param>
        /// <returns></returns>
        private static int _CalculateRunListArea(IEnumerable<PixelRun> runList)
        {
            return runList.Sum(run => run.Length);
        }

        /// <summary>
        /// Find the outline of an object.
        /// </summary>
        /// <param name="runList">The list of runs of pixels.</param>
        /// <param name="outlinePoints">The outline pixel points stack.</param>
        /// <param name="contourPoints">The contour pixel points stack.</param>
        private static void _FindObjectOutline(IEnumerable<PixelRun> runList, out Stack<PixelPoint> outlinePoints, out Stack<PixelPoint> contourPoints)
        {
            // Make a hash table of lists of row PixelRuns
            var hashTable = new Dictionary<int, List<PixelRun>>();
            List<PixelRun> rows;
            outlinePoints  = new Stack<PixelPoint>();
            contourPoints = new Stack<PixelPoint>();

            var list = runList as List<PixelRun>;
            if (list == null)
            {
                throw new PixelsUtilitiesFailureException("Cannot calculate object outline since run list is null");
            }
            if (list.Count <= 0)
            {
                throw new PixelsUtilitiesFailureException("Cannot calculate object outline since no runs exist in run list");
            }

            foreach (var run in runList)
            {
                // Check if a list of rows exists for a specific row data
                if(hashTable.ContainsKey(run.Y))
                {
                    hashTable.TryGetValue(run.Y, out rows);
                    if (rows != null)
                    {
                        rows.Add(run);
                    }
                }
                else
                {
                    // If no such row list exist, create the list and add 
                    // to hash table
                    rows = new List<PixelRun> {run};
                    hashTable.Add(run.Y, rows);
                }
            }

            // Start from x-1 so that a starting location can be selected in the 
            // search start sequence. the x-1 start sequence is clockwise for 
            // the plane of the screen
            var startLocationSelectorIndex = 4;
            var enumerator = runList.GetEnumerator();
            enumerator.Reset();
            // Tracing starts at the first run's leftmost pixel. The run list must hold at least
            // one run, and it must be a List<PixelRun> or the method throws.
            var startPoint = new PixelPoint(list[0].X, list[0].Y);
            var startPointCopy = new PixelPoint(startPoint.X, startPoint.Y);
            var startPointCopy2 = new PixelPoint(-1, -1);
            var startPointCopy3 = new PixelPoint(-1, -1);
            // Initialize the stacks for outline and contour points
            // push the first point in both stack
            outlinePoints.Push(startPoint);
            contourPoints.Push(startPoint);

            var junctionPointFound = false;
            int junctionPointAdded;

            PixelPoint queuedPoint;
            bool newLocationFound;

            // Loop till the starting point and starting point -1 is not the same
            // and a new location has been found in the last search
            do
            {
                newLocationFound = false;
                // The search restarts three directions past the one the last step arrived from, in
                // the clockwise offset table. For example, after arriving via direction 4 the next
                // search begins at (4 + 5) % 8 = 1.
                junctionPointAdded = (startLocationSelectorIndex + 5) % 8;

                for (var k = 0; k < 8; k++)
                {
                    var xCoordinate = startPointCopy.X + s_eightNeighborOffsetsX[junctionPointAdded];
                    var yCoordinate = startPointCopy.Y + s_eightNeighborOffsetsY[junctionPointAdded];

                    hashTable.TryGetValue(yCoordinate, out rows);
                    if (rows != null)
                    {
                        List<PixelRun> rows1 = rows;
                        // A run covers X through X + Length - 1 inclusive, so a run with X = 10
                        // and Length = 3 matches x = 10, 11 and 12.
                        if (rows1.Any(run => xCoordinate >= run.X && !(xCoordinate > run.X + run.Length - 1)))
                        {
                            newLocationFound = true;
                            // Set the startLocationSelectorIndex, so that next search does not
                            // start from this direction
                            startPointCopy3.X = startPointCopy.X;
                            startPointCopy3.Y = startPointCopy.Y;

                            startPointCopy.X = xCoordinate;
                            startPointCopy.Y = yCoordinate;

                            // Evaluate if the starting point and the target points are the same
                            // this determines end of search
                            if (startPointCopy3.Equals(startPoint) && startPointCopy.Equals(startPointCopy2))
                            {
                                // Mark that that result set is last point and junction point found
                                // the last point (i.e. second last) is always a duplicate of the first point 
                                junctionPointFound = true;

                                // Remove the duplicate junction point found later on in the sequence
                                // Remove the found junction point and the last point in the contour points
                                outlinePoints.Pop();
                                contourPoints.Pop();
                            }
                            else
                            {
                                // Add the selected point to the outline point stack
                                queuedPoint = new PixelPoint(startPointCopy.X, startPointCopy.Y);
                                outlinePoints.Push(queuedPoint);

                                // If the second point is added, store it to use as
                                // end of search node means it is used as duplicate
                                if (outlinePoints.Count == 2)
                                {
                                    startPointCopy2.X = startPointCopy.X;
                                    startPointCopy2.Y = startPointCopy.Y;
                                }

                                // Moving in the same direction as the previous step makes the last
                                // vertex a midpoint of a straight edge. It is replaced, except
                                // when it is the start pixel.
                                if (junctionPointAdded == startLocationSelectorIndex)
                                {
                                    // Remove the point if it is along the straight line of the
                                    // highest dimension
                                    if(contourPoints.Count > 1)
                                    {
                                        contourPoints.Pop();
                                    }
                                }

                                // Add the point since it is a vertex of the polygon
                                contourPoints.Push(queuedPoint);

                                // Mark the new startLocationSelectorIndex for next search
                                startLocationSelectorIndex = junctionPointAdded;
                            }
                        }

                        if (newLocationFound)
                        {
                            // Outer loop termination condition
                            break;
                        }
                    }

                    //Increment the eightNeighborOffsets counter for search sequence day 
                    junctionPointAdded = (junctionPointAdded + 1) % 8;
                }
            } while (!junctionPointFound && newLocationFound != false);
        }

        /// <summary>
        /// Determine the orientation of the point from the line segment.
        /// </summary>
        /// <param name="beginPoint">The begin point.</param>
        /// <param name="endPoint">The end point.</param>
        /// <param name="pixelPoint">The pixel point.</param>
        /// <returns>Enum to indicate whether the pixel point is on the line segment defined </returns>
        private static PointRelationToLineSegment _PointRelationWithLineSegment(PixelPoint beginPoint, PixelPoint endPoint, PixelPoint pixelPoint)
        {
            // Determine if the test is on line segment
            var vector = _IsAtLeftOnOrRight(beginPoint, endPoint, pixelPoint);
            if (vector == 0)
            {
                // If the pixel point is in between the line in both x and y dimension
                if ((pixelPoint.X - beginPoint.X) * (pixelPoint.X - endPoint.X) < 0 ||
                    (pixelPoint.Y - beginPoint.Y) * (pixelPoint.Y - endPoint.Y) < 0)
                {
                    return PointRelationToLineSegment.OnSegment; // Pixel point is on the line
                }

                // A point that is beyond the segment and lower in X or Y than the begin point
                // counts as before the start.
                if (pixelPoint.X < beginPoint.X || pixelPoint.Y < beginPoint.Y)
                {
                    return PointRelationToLineSegment.BeforeStartPoint; //Pixel point is before the line in sequence
                }

                // If the pixel point is not in between the line segment in either dimensions
                // then it is beyond the line since in the convex hull polygon, no other point 
                // can be outside or on the line.
                return PointRelationToLineSegment.AfterEndPoint; // pixel point is after the line in sequence
            }
            return PointRelationToLineSegment.OutsideSegment; // Pixel point is outside the line segment
        }

        /// <summary>
        /// Calculates the length and breadth.
        /// </summary>
        /// <param name="outlinePoints">The outline points. The pixelpoints in the list will be truncated 
        /// to int when they are internally converted to PixelPoint class objects</param>
        /// <param name="calibratedX">The calibrated x of the object image.</param>
        /// <param name="calibratedY">The calibrated y of the object image.</param>
        /// <param name="length">The length.</param>
        /// <param name="breadth">The breadth.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "3#")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "4#")]
        public void CalculateLengthAndBreadth(IEnumerable<Point> outlinePoints, double calibratedX, double calibratedY, out double length, out double breadth)
        {
            // Convert outlinePoints to a list of outline points to use with CalculateConvexHull
            var listOfOutlinePoints = new Stack<PixelPoint>();

            // This sets the calibration fields of the instance and so overwrites the values used
            // by any earlier MeasureObject call.
            _CalibrationX = calibratedX;
            _CalibrationY = calibratedY;

            // Each point is truncated to an int, so the 0.5 centre offsets from
            // CalculateObjectContourVertexes are removed again.
            foreach (var pixelPoint in outlinePoints.Select(point => new PixelPoint((int)point.X, (int)point.Y)))
            {
                listOfOutlinePoints.Push(pixelPoint);
            }

            // Make a list of convex hull points (world points) from the outline pixels
            List<PixelPoint> listOfconvexHullPoints;
            _CalculateConvexHull(listOfOutlinePoints, out listOfconvexHullPoints);

            // Calculate length
            int selectedVertexIndex1;
            int selectedVertexIndex2;
            length =  _CalculateObjectLength(listOfconvexHullPoints, out selectedVertexIndex1, out selectedVertexIndex2);

            // Calculate breadth
            double orientation = 0;
            breadth = _CalculateBreadthAndOrientation(listOfconvexHullPoints, selectedVertexIndex1, selectedVertexIndex2, ref orientation);
        }

        /// <summary>
        /// Calculates the convex hull.
        /// </summary>
        /// <param name="listOfOutlinePoints">The list of outline points.</param>
        /// <param name="listOfConvexHullPoints">The list of convex hull points.</param>
        /// <exception cref="System.ArgumentException"> if listOfOutlinePoints is null or empty list</exception>
        /// <exception cref="PixelsUtilitiesFailureException">This exception will be thrown if there is logical error whwn measuring convex hull
        /// There is most probably a logical error in this function or the list of outline points are not correct</exception>
        private static void _CalculateConvexHull(Stack<PixelPoint> listOfOutlinePoints, out List<PixelPoint> listOfConvexHullPoints)
        {
            if (listOfOutlinePoints == null || listOfOutlinePoints.Count == 0)
            {
                throw new ArgumentException("List of outline points is null or does not contain any point");
            }

            listOfConvexHullPoints = new List<PixelPoint>();

            // Outline points are consumed from the stack, so the caller's stack is empty
            // afterwards. When there are two points or fewer, they are copied as they stand.
            var haveMoreThanTwoOutlinePoints = (listOfOutlinePoints.Count > 2);

            if (haveMoreThanTwoOutlinePoints)
            {
                // Initialize convex hull points
                // # line for innermost polygon segment point to outermost outline point
                PixelPoint previousPoint = listOfOutlinePoints.Pop();
                //# line from current outlined point to immediate inner segment point
                PixelPoint currentPoint = listOfOutlinePoints.Pop();

                if (currentPoint.Equals(previousPoint))
                {
                    throw new PixelsUtilitiesFailureException("List of outline points not correct");
                }

                PixelPoint nextPoint = listOfOutlinePoints.Pop();
                if (nextPoint.Equals(currentPoint))
                {
                    throw new PixelsUtilitiesFailureException("List of outline points not correct");
                }

                // Strip out the points that are in straight-line with the previous 
                // current and next points
                while (nextPoint.Equals(previousPoint))
                {
                    if(listOfOutlinePoints.Count > 0)
                    {
                        var item = listOfOutlinePoints.Pop();
                        nextPoint.X = item.X;
                        nextPoint.Y = item.Y;
                    }
                    else
                    {
                        throw new PixelsUtilitiesFailureException("List of outline points not correct");
                    }
                }

                // Insert next point as the first item in the convex hull point list
                listOfConvexHullPoints.Insert(0, nextPoint);

                // Check value of isLeft to determine which and where the next point is
                var vector = _IsAtLeftOnOrRight(previousPoint, currentPoint, nextPoint);
                // The first three points are placed so the hull runs with positive turns.
                // Collinear starts are ordered so the middle point lies between the two ends.
                if(vector.Equals(0))
                {
                    // This section is executed when the pixel point is collinear 
                    // with the current segment
                    var outsideOfCurrentSegmentOnPreComputedSegment = _PointRelationWithLineSegment(nextPoint, previousPoint, currentPoint);
                    if (outsideOfCurrentSegmentOnPreComputedSegment == PointRelationToLineSegment.OnSegment)
                    {
                        // Point falls in the middle
                        listOfConvexHullPoints.Add(currentPoint);
                        listOfConvexHullPoints.Add(previousPoint);
                    }
                    else
                    {
                        // Point falls outside
                        listOfConvexHullPoints.Add(previousPoint);
                        listOfConvexHullPoints.Add(currentPoint);
                    }

                    // Initial convex hull has been found
                    // since three points are outside the polygon segment
                    // since the starting three points are always in clockwise orientation
                    // from origin and thus form a sequential line.
                    // Check if the next point(after the first and immediate inner segment 
                    // point) is outside or collinear with the polygon segment.

                    if (listOfOutlinePoints.Count > 0)
                    {
                        var isCollinear = listOfOutlinePoints.Peek();
                        var firstPoint = listOfConvexHullPoints[0];
                        var lastPoint = listOfConvexHullPoints[2];

                        // A fourth point on the same line extends the current hull end it lies
                        // beyond, instead of becoming a separate vertex.
                        if (_IsAtLeftOnOrRight(firstPoint, lastPoint, isCollinear) == 0)
                        {
                            // Make a collinear point reduction.
                            // Remove the point since convex hull cannot contain 
                            // points that are collinear with convex hull sides

                            // Rollback the point in segment and the decision point
                            // for escaping loop
                            listOfOutlinePoints.Pop();

                            if (_PointRelationWithLineSegment(firstPoint, lastPoint, isCollinear) ==
                                PointRelationToLineSegment.BeforeStartPoint)
                            {
                                listOfConvexHullPoints[0] = isCollinear;
                                nextPoint = isCollinear;
                            }

                            if (_PointRelationWithLineSegment(firstPoint, lastPoint, isCollinear) ==
                                PointRelationToLineSegment.AfterEndPoint)
                            {
                                listOfConvexHullPoints[2] = isCollinear;
                            }
                        }
                    }
                }
                else if(vector > 0)
                {
                    listOfConvexHullPoints.Add(previousPoint);
                    listOfConvexHullPoints.Add(currentPoint);
                }
                else
                {
                    listOfConvexHullPoints.Add(currentPoint);
                    listOfConvexHullPoints.Add(previousPoint);
                }

                // Insert the closing point of the initialized convex hull
                listOfConvexHullPoints.Add(nextPoint);

                // Second stage

                while (listOfOutlinePoints.Count > 0)
                {
                    // Always check end point is at the right side of the line
                    // formed by the second last convex hull points to the last
                    // second last convex hull point

                    // Second stage first step
                    var lastOutlinePointToEvaluate = listOfOutlinePoints.Pop();

                    var convexHullListCount = listOfConvexHullPoints.Count;
                    // This checks the collinearity of new outline point to convex hull edge which is also
                    // the last two items in the convex hull list
                    if (_IsAtLeftOnOrRight(listOfConvexHullPoints[0], listOfConvexHullPoints[1], lastOutlinePointToEvaluate) <= 0 ||
                        _IsAtLeftOnOrRight(listOfConvexHullPoints[convexHullListCount - 2], listOfConvexHullPoints[convexHullListCount - 1], lastOutlinePointToEvaluate) <= 0)
                    {
                        while (_IsAtLeftOnOrRight(listOfConvexHullPoints[0], listOfConvexHullPoints[1], lastOutlinePointToEvaluate) <= 0)
                            // Go forward and delete points until the starting point
                            // cannot be deleted
                        {
                            listOfConvexHullPoints.RemoveAt(0);
                        }
                        // Second stage second step

                        // Add new point at the beginning to the convex hull list
                        // and make this list the convex hull after processing
                        // newpoints
                        listOfConvexHullPoints.Insert(0, lastOutlinePointToEvaluate);

                        // Second stage third step
                        convexHullListCount = listOfConvexHullPoints.Count;
                        while (
                            _IsAtLeftOnOrRight(
                                listOfConvexHullPoints[convexHullListCount - 2],
                                listOfConvexHullPoints[convexHullListCount - 1],
                                lastOutlinePointToEvaluate) <= 0)
                        {
                            // Delete the last point from the list and the while
                            // condition checker
                            listOfConvexHullPoints.RemoveAt(convexHullListCount - 1);
                            convexHullListCount = listOfConvexHullPoints.Count;
                        }

                        // Second stage fourth step
                        // Add new point at the end of the convex hull list
                        listOfConvexHullPoints.Add(lastOutlinePointToEvaluate);
                    }
                }

                // Second stage complete

                // Convex hull might contain two or three vertexes
                if (listOfConvexHullPoints[0].Equals(listOfConvexHullPoints[listOfConvexHullPoints.Count - 1]))
                {
                    // Remove the duplicate point that is existent in some cases
                    listOfConvexHullPoints.RemoveAt(0);
                }
            }
            else
            {
                // Only two outline points exist so the outline points are the convex hull
                listOfConvexHullPoints.AddRange(listOfOutlinePoints);
            }
        }

        /// <summary>
        /// Determines a pixel point is on the right, on or on the left of a line or collinear.
        /// If the result is 0 the point is on the line,
        /// if the result is &gt; 0, then the point P2 is on the left side of the line
        ///  else if it is &lt; 0, point P2 is on the right side of the line
        /// </summary>
        /// <param name="p0">The start point.</param>
        /// <param name="p1">The end point.</param>
        /// <param name="p2">The p2.</param>
        /// <returns></returns>
        private static int _IsAtLeftOnOrRight(PixelPoint p0, PixelPoint p1, PixelPoint p2)
        {
            // test if point p2 of is on the line with end points p0 and p1
            // If the result is 0 the point is on the line, 
            // if the result is > 0, then the point P2 is on the left side of the line
            // else if it is < 0, point P2 is on the right side of the line
            // This method has been adapted from http://geomalgorithms.com

            return (p1.X - p0.X) * (p2.Y - p0.Y) - (p2.X - p0.X) * (p1.Y - p0.Y);
        }

        /// <summary>
        /// Calculates the object length.
        /// </summary>
        /// <param name="listOfConvexHullPoints">The list of convex hull points.</param>
        /// <param name="selectedVertexIndex1">The selected vertex index1.</param>
        /// <param name="selectedVertexIndex2">The selected vertex index2.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">If listOfConvexHullPoints is null or empty</exception>
        // Polygon rotating/litter caliper algorithm. It has been modified and hence is not entirely correct. Caliper's algorithm is
        // http://www.geometryalgorithms.com/Archive/algorithm_0109/algorithm_0109.htm#Calipers
        private double _CalculateObjectLength(IList<PixelPoint> listOfConvexHullPoints, out int selectedVertexIndex1, out int selectedVertexIndex2)
        {
            if (listOfConvexHullPoints == null || listOfConvexHullPoints.Count == 0)
            {
                throw new ArgumentException("List of convex hull points is null or does not contain any point");
            }

            var min = 0;
            var max = 0;
            var currentPointIndex = 0;
            var polygonSegmentCount = listOfConvexHullPoints.Count;

            // Check for degenerated cases first
            if (polygonSegmentCount == 1)
            {
                selectedVertexIndex1 = 0;
                selectedVertexIndex2 = 0;
                return 1.0;
            }

            if (polygonSegmentCount == 2)
            {
                selectedVertexIndex1 = 0;
                selectedVertexIndex2 = 1;
                return _CalculateLengthBetweenTwoPoints(listOfConvexHullPoints[0], listOfConvexHullPoints[1]);
            }

            // Find the lowest and highest x coordinate index of the polygon segment set and store them as bestLower and bestUpper
            foreach (var point in listOfConvexHullPoints)
            {
                if (point.X < listOfConvexHullPoints[min].X)
                {
                    min = currentPointIndex;
                }

                if (point.X > listOfConvexHullPoints[max].X)
                {
                    max = currentPointIndex;
                }
                currentPointIndex++;
            }

            // Initialize the variables for caliper rotating algorithm
            var angle1 = _CalculatePolygonEdgeSlopeAngle(listOfConvexHullPoints, min);
            var angle2 = _CalculatePolygonEdgeSlopeAngle(listOfConvexHullPoints, max);

            int vertexMin, vertexMax;
            // The caliper starts at the extreme-X vertices and follows the one whose edge slope is
            // larger.
            if (angle1 >= angle2)
            {
                vertexMin = min;
                vertexMax = max;
            }
            else
            {
                vertexMin = max;
                vertexMax = min;
            }

            // Start from arbitrary point
            var bestMin = min;
            var bestMax = max;

            var bestLength = _CalculateLengthBetweenTwoPoints(listOfConvexHullPoints[vertexMin], listOfConvexHullPoints[vertexMax]);

            // Loop till one rotation is complete
            var inifiniteLoopCounter = 0;

            // The counter caps the loop at about one pass per vertex, so a rotation that never
            // returns to the starting pair still ends.
            do
            {
                // Increment counter
                inifiniteLoopCounter++;

                // Update the slopeDifference calculation
                var deltaAngle = Math.Abs(angle1 - angle2);

                // Rotate to next vertex on polygon
                vertexMin = (vertexMin + 1) % polygonSegmentCount;
                angle1 = 180 - _CalculateInteriorAngle(listOfConvexHullPoints, vertexMin); // Use this as the new angle1
                angle2 = deltaAngle;

                var currentLength = _CalculateLengthBetweenTwoPoints(listOfConvexHullPoints[vertexMin], listOfConvexHullPoints[vertexMax]);
                // The comparison is <=, so later pairs of equal length replace earlier ones.
                if (bestLength <= currentLength)
                {
                    // Update length and selected vertex indexes
                    bestLength = currentLength;
                    bestMin = vertexMin;
                    bestMax = vertexMax;
                }

                if (angle1 >= angle2)
                {
                    var swapTemp = vertexMax;
                    vertexMax = vertexMin;
                    vertexMin = swapTemp;
                }

                // Terminate loop if one rotation is complete
                if ((vertexMin != max || vertexMax != min) && (vertexMax != max || vertexMin != min) && inifiniteLoopCounter <= listOfConvexHullPoints.Count)
                {
                    continue;
                }

                break;
            } while (true);

            // Set the target vertexes
            selectedVertexIndex1 = bestMin;
            selectedVertexIndex2 = bestMax;

            return bestLength;
        }

        /// <summary>
        /// Calculates the interior angle of the polygon at the selected vertex.
        /// </summary>
        /// <param name="listOfPolygonPoints">The list of polygon points.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentOutOfRangeException">This exception will be thrown if the index
        /// is not less than the polygon point count</exception>
        private static double _CalculateInteriorAngle(IList<PixelPoint> listOfPolygonPoints, int index)
        {
            if (index >= listOfPolygonPoints.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            var previousIndex = index - 1;
            var nextIndex = index + 1;
            if (previousIndex < 0)
            {
                previousIndex = listOfPolygonPoints.Count - 1;
            }
            if (nextIndex >= listOfPolygonPoints.Count)
            {
                nextIndex = 0;
            }

            var vector1 = new Vector(listOfPolygonPoints[previousIndex].X - listOfPolygonPoints[index].X, listOfPolygonPoints[previousIndex].Y - listOfPolygonPoints[index].Y);
            var vector2 = new Vector(listOfPolygonPoints[nextIndex].X - listOfPolygonPoints[index].X, listOfPolygonPoints[nextIndex].Y - listOfPolygonPoints[index].Y);

            // Vector.AngleBetween is signed in degrees; the absolute value gives the interior
            // angle between 0 and 180.
            return Math.Abs(Vector.AngleBetween(vector1, vector2));
        }

        /// <summary>
        /// Calculates the slope angle of the polygon edge starting at the selected vertex.
        /// </summary>
        /// <param name="listOfPolygonPoints">The list of polygon points.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentOutOfRangeException">This exception will be thrown if the index
        /// is not less than the polygon point count</exception>
        private static double _CalculatePolygonEdgeSlopeAngle(IList<PixelPoint> listOfPolygonPoints, int index)
        {
            if (index >= listOfPolygonPoints.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            var nextIndex = index + 1;

            if (nextIndex >= listOfPolygonPoints.Count)
            {
                nextIndex = 0;
            }

            var delta = new Vector(listOfPolygonPoints[nextIndex].X - listOfPolygonPoints[index].X, listOfPolygonPoints[nextIndex].Y - listOfPolygonPoints[index].Y);
            // Vertical edges return 90. Other edges are turned to point rightward, so the angle
            // lies between 0 and 90.
            if (delta.X.Equals(0))
            {
                return 90.0;
            }

            if (delta.X < 0)
            {
                delta.Negate();
            }

            var ordinate = new Vector(1, 0);

            var slopeDifference = Math.Abs(Vector.AngleBetween(ordinate, delta));

            return slopeDifference;
        }

        /// <summary>
        /// Calculates the length between two pixel points.
        /// </summary>
        /// <param name="point1">The point1.</param>
        /// <param name="point2">The point2.</param>
        /// <returns></returns>
        private double _CalculateLengthBetweenTwoPoints(PixelPoint point1, PixelPoint point2)
        {
            var xMarcoScopicX = Math.Abs(point1.X - point2.X);
            var xMarcoScopicY = Math.Abs(point1.Y - point2.Y);

            // A non-zero pixel difference gains 1 so both end pixels are counted. For example,
            // points 3 apart in X and 4 apart in Y give a length of sqrt(4² + 5²) ≈ 6.40 before
            // calibration.
            if (!xMarcoScopicX.Equals(0))
            {
                xMarcoScopicX = xMarcoScopicX + 1;
            }

            if (!xMarcoScopicY.Equals(0))
            {
                xMarcoScopicY = xMarcoScopicY + 1;
            }

            return Math.Sqrt(Math.Pow(_CalibratedX(xMarcoScopicX), 2) + Math.Pow(_CalibratedY(xMarcoScopicY), 2));
        }

        /// <summary>
        /// Adjusts the distance to length calculation. This is required because
        /// Adding just one to the distance between two points is not enough when 
        /// a macroscopic distance is the sum of other microscopic or macroscopic
        /// distances. This would lead to error as +1 has to be added to the 
        /// side which is longer than other side to take that in to account in 
        /// the calculation of the total distance. Else it is 1 shorter since
        /// a new side has been constructed.
        /// </summary>
        /// <param name="x">The x1.</param>
        private static void _AdjustDistanceToLengthCalculation(ref int x)
        {
            // This enlarges the magnitude by one pixel and keeps the sign, and leaves zero
            // unchanged. For example, -3 becomes -4.
            if (x > 0)
            {
                x = x + 1;
            }
            if (x < 0)
            {
                x = x - 1;
            }
        }

        /// <summary>
        /// Calibrates the x value of the pixel point.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns></returns>
        private double _CalibratedX(double x)
        {
            return x * _CalibrationX;
        }

        /// <summary>
        /// Calibrates the y value of the pixel point.
        /// </summary>
        /// <param name="y">The y.</param>
        /// <returns></returns>
        private double _CalibratedY(double y)
        {
            return y * _CalibrationY;
        }

        /// <summary>
        /// Calibrates the area.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <returns></returns>
        private double _CalibratedArea(double area)
        {
            // One pixel counts as an area of calibration X times calibration Y. For example, 0.5
            // by 0.2 gives 0.1 per pixel.
            return area * _CalibrationX * _CalibrationY;
        }

        /// <summary>
        /// Calculates the breadth.
        /// </summary>
        /// <param name="listOfConvexHullPoints">The list of convex hull points.</param>
        /// <param name="selectedVertexIndex1">The selected vertex index1.</param>
        /// <param name="selectedVertexIndex2">The selected vertex index2.</param>
        /// <param name="orientation">The orientation.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">If list of convex hull points is null or empty</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">The exception will be thrown if selectedVertexIndex1/2 is out of range from 0 to and not including the valu
        /// of list of convex hull points</exception>
        private double _CalculateBreadthAndOrientation(IList<PixelPoint> listOfConvexHullPoints, int selectedVertexIndex1, int selectedVertexIndex2, ref double orientation)
        {
            if (listOfConvexHullPoints == null || listOfConvexHullPoints.Count == 0)
            {
                throw new ArgumentException("List of convex hull points is null or does not contain any point");
            }

            if (selectedVertexIndex1 < 0 || selectedVertexIndex1 >= listOfConvexHullPoints.Count)
            {
                throw new ArgumentOutOfRangeException("selectedVertexIndex1");
            }

            if (selectedVertexIndex2 < 0 || selectedVertexIndex2 >= listOfConvexHullPoints.Count)
            {
                throw new ArgumentOutOfRangeException("selectedVertexIndex2");
            }

            var polygonPointCount = listOfConvexHullPoints.Count;

            // Check for degenerated cases first
            if (polygonPointCount == 1)
            {
                orientation = 0.0;
                // A single-point hull has breadth of one calibrated X pixel and orientation 0.
                return _CalibratedX(1.0);
            }

            var deltaX = listOfConvexHullPoints[selectedVertexIndex1].X - listOfConvexHullPoints[selectedVertexIndex2].X;
            var deltaY = listOfConvexHullPoints[selectedVertexIndex1].Y - listOfConvexHullPoints[selectedVertexIndex2].Y;

            _AdjustDistanceToLengthCalculation(ref deltaX);
            _AdjustDistanceToLengthCalculation(ref deltaY);

            var delta = new Vector(_CalibratedX(deltaX), _CalibratedY(deltaY));

            // The direction is normalised to point right, or up when vertical, so that the
            // orientation stays within a half-turn range.
            if (deltaX < 0 || (deltaX.Equals(0) && deltaY < 0))
            {
                delta.Negate();
            }

            orientation = Vector.AngleBetween(delta, new Vector(1, 0));

            var max = double.MinValue;

            var min = double.MaxValue;
            double current;

            foreach (var point in listOfConvexHullPoints)
            {
                // The _CalibratedX(point.x) or _CalibratedY(point.y) can be substituted with value of point.x or point.y respectively
                // since the value in convex hull from outline points from CalculateObjectContourVertexes has been already calibrated
                // For CalculateMorphoMetryParameters, could not be substituted because the outline pixels were not calibrated. 

                current = _CalibratedX(point.X) * Math.Sin(orientation * Math.PI / 180.0) + _CalibratedY(point.Y) * Math.Cos(orientation * Math.PI / 180.0);
                if (current > max)
                {
                    max = current;
                }

                if (current < min)
                {
                    min = current;
                }
            }

            double calibrationX;
            if (orientation == 0)
            {
                calibrationX = 1.0 * _CalibrationY;
            }
            else
            {
                // One pixel of width is added to the spread, scaled from the Y calibration by the
                // sine or cosine of the orientation, depending on whether the angle is steeper
                // than 45 degrees. At orientation 0 the added width is one Y-calibrated pixel.
                if (Math.Abs(orientation) > 45)
                {
                    calibrationX = 1.0 * _CalibrationY / Math.Abs(Math.Sin(orientation * Math.PI / 180.0));
                }
                else
                {
                    calibrationX = 1.0 * _CalibrationY / Math.Abs(Math.Cos(orientation * Math.PI / 180.0));
                }
            }

            return max - min + calibrationX;
        }

        #endregion

        #region private classes

        /// <summary>
        /// This class is a simple encapsulation of x and y
        /// coordinates of an image pixel
        /// </summary>
        private class PixelPoint
        {
            #region ctors
            /// <summary>
            /// Inits the specified x.
            /// </summary>
            /// <param name="x">The x.</param>
            /// <param name="y">The y.</param>
            public PixelPoint(int x, int y)
            {
                X = x;
                Y = y;
            }

            #endregion

            #region public methods and properties

            /// <summary>
            /// Gets or sets the x.
            /// </summary>
            /// <value>The x.</value>
            public int X { get; set; }

            /// <summary>
            /// Gets or sets the y.
            /// </summary>
            /// <value>The y.</value>
            public int Y { get; set; }

            /// <summary>
            /// Determins whether pixel point is equal to this point
            /// </summary>
            /// <param name="pixelPoint">The pixel point to check.</param>
            /// <returns></returns>
            public bool Equals(PixelPoint pixelPoint)
            {
                // This overload is what the tracing and hull code rely on. It compares coordinates
                // only, and a null argument throws.
                return this.X == pixelPoint.X && Y == pixelPoint.Y;
            }

            #endregion
        }

        /// <summary>
        /// This enum determines if a poit is before start of a line segment
        /// after the end of the segment or on the segment or outside the segment
        /// </summary>
        private enum PointRelationToLineSegment
        {
            BeforeStartPoint,
            AfterEndPoint,
            OnSegment,
            OutsideSegment
        }

        #endregion
    }
}
