namespace BelleRo.Acquisition
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Windows;

    using BelleRo.ErrorHandling;
    using BelleRo.Globals;
    using BelleRo.Hardware;
    using BelleRo.Utilities;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// Class derived from pulse runner base that runs point scan shapes
    /// </summary>
    public class PointScanPulseRunner : SinglePointPulseRunner
    {
        /// <summary>
        /// The notification facility
        /// </summary>
        private const string ResourceFacilityName = "PointScanPulseRunner";

        /// <summary>
        /// The s_notification helper
        /// </summary>
        private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(ResourceFacilityName);

        /// <summary>
        /// Internals the setup shapes.
        /// </summary>
        /// <param name="polygonPoints">The polygon points.</param>
        /// <param name="polylinePoints">The polyline points.</param>
        protected override void InternalSetupShapes(
            IEnumerable<IEnumerable<Point>> polygonPoints,
            IEnumerable<IEnumerable<Point>> polylinePoints)
        {
            // Reads the range up front so a device without range parameters fails before any shape
            // is sent.
            var frapActiveDeviceName = AcquisitionManager.Manager.Frap.DeviceName;
            var laserDeviceParameters =
                AcquisitionManager.Manager.GetDeviceParameterCollection(frapActiveDeviceName);
            this.RetrieveRange();

            // Get the parameters for Setting:
            // 1. the center (X,Y); 
            // 2. the number of lines to be scan; 
            // 3. the number of point scanned on each line
            AcquisitionClientParameter laserSetSingleX = this._GetParameter(laserDeviceParameters, "LaserSetDeferredX");
            AcquisitionClientParameter laserSetSingleY = this._GetParameter(laserDeviceParameters, "LaserSetDeferredY");
            AcquisitionClientParameter laserSetPulseShapeScanLineCount = this._GetParameter(laserDeviceParameters, "LaserSetPulseShapeScanLineCount");
            AcquisitionClientParameter laserSetPulseShapeScanPointCount = this._GetParameter(laserDeviceParameters, "LaserSetPulseShapeScanPointCount");

            // Set point scan 
            // 1. add a scan point 
            // 2. add a scan region
            // 3. add a scan polyline
            // 4. upload all shapes defined
            var laserDeviceFunctions = AcquisitionManager.Manager.GetDeviceFunctionCollection(frapActiveDeviceName);
            // Missing functions come back as null from _GetFunction instead of throwing.
            AcquisitionClientAction laserAddShapeVertexPoint = this._GetFunction(laserDeviceFunctions, "LaserAddShapeVertexPoint");
            AcquisitionClientAction laserDefineShapePolygon = this._GetFunction(laserDeviceFunctions, "LaserDefineShapePolygon");
            AcquisitionClientAction laserDefineShapePolyline = this._GetFunction(laserDeviceFunctions, "LaserDefineShapePolyline");
            AcquisitionClientAction laserUploadDefinedShapes = this._GetFunction(laserDeviceFunctions, "LaserUploadDefinedShapes");

            // laserAddShapeVertexPoint and/or laserDefinedShapePolygon and/or laserDefineShapePolyline do not exist
            // we can not setup point scan, having add shapes indicate nothing is going to be scanned and upload shape
            // will stop the progress (pulse runner).
            if (laserAddShapeVertexPoint == null || laserDefineShapePolygon == null || laserDefineShapePolyline == null || laserUploadDefinedShapes == null)
            {
                // Upload is part of this check, so a device without LaserUploadDefinedShapes fails
                // before any shape is defined.
                throw new AcquisitionFailureException("Device is missing a required function for SetupShapes operation");
            }

            // Define polygon runs
            foreach (IEnumerable<Point> polygonPoint in polygonPoints)
            {
                // get the: 
                // 1. line count;
                // 2. point count on each line;
                int lineCount;
                int pixelCountOnEachLine;
                // The line and point counts must be set before the vertices are added, because
                // they belong to the shape defined after them.
                this._GetRegionLineCountAndPixelCount(polygonPoint, out lineCount, out pixelCountOnEachLine, true);

                // log parameters
                FrapLogging.Debug(string.Format(CultureInfo.InvariantCulture, "Laser: line count {0}", lineCount));
                laserSetPulseShapeScanLineCount.Value = lineCount;
                FrapLogging.Debug(string.Format(CultureInfo.InvariantCulture, "Laser: pixel count {0}", pixelCountOnEachLine));
                laserSetPulseShapeScanPointCount.Value = pixelCountOnEachLine;

                // add all points to scan
                foreach (Point pt in polygonPoint)
                {
                    // Each vertex goes through the deferred X/Y parameters and is then appended by
                    // calling the add function; this order must stay.
                    laserSetSingleX.Value = pt.X;
                    laserSetSingleY.Value = pt.Y;
                    laserAddShapeVertexPoint.Execute(/*no-param-function*/null);
                }

                // upload vertex points to polygon
                FrapLogging.Debug(string.Format(CultureInfo.InvariantCulture, "Laser: Add polygon"));
                // Closes the vertices added so far into one polygon; the next shape starts with a
                // fresh vertex list.
                laserDefineShapePolygon.Execute(/*no-param-function*/null);
            }

            // Define polyline runs
            foreach (IEnumerable<Point> polylinePoint in polylinePoints)
            {
                // get the: 
                // 1. line count;
                // 2. point count on each line;
                int lineCount;
                int pixelCountOnEachLine;
                // Polylines use the open-path run list; the false flag selects
                // PolylineVertexToRunList.
                this._GetRegionLineCountAndPixelCount(polylinePoint, out lineCount, out pixelCountOnEachLine, false);

                // log parameters
                FrapLogging.Debug(string.Format(CultureInfo.InvariantCulture, "Laser: line count {0}", lineCount));
                laserSetPulseShapeScanLineCount.Value = lineCount;
                FrapLogging.Debug(string.Format(CultureInfo.InvariantCulture, "Laser: pixel count {0}", pixelCountOnEachLine));
                laserSetPulseShapeScanPointCount.Value = pixelCountOnEachLine;

                // add all points to scan
                foreach (Point pt in polylinePoint)
                {
                    laserSetSingleX.Value = pt.X;
                    laserSetSingleY.Value = pt.Y;
                    laserAddShapeVertexPoint.Execute(/*no-param-function*/null);
                }

                // upload vertex points to polyline
                FrapLogging.Debug(string.Format(CultureInfo.InvariantCulture, "Laser: Add polyline"));
                laserDefineShapePolyline.Execute(/*no-param-function*/null);
            }

            // All polygons and polylines go to the device in a single upload after every shape has
            // been defined.
            FrapLogging.Debug(string.Format(CultureInfo.InvariantCulture, "Laser: Upload Shapes begin"));
            // Now upload all the defined shapes
            laserUploadDefinedShapes.Execute(/*no-param-function*/null);
            FrapLogging.Debug(string.Format(CultureInfo.InvariantCulture, "Laser: Upload Shapes end"));
        }

        /// <summary>
        /// Calculates the calibration grating device units in pixels.
        /// </summary>
        /// <param name="isX">if set to <c>true</c> [is x].</param>
        /// <returns>double.</returns>
        private double _CalculateDeviceUnitsInPixels(bool isX)
        {
            // get active grating calibration
            FrapLaserCalibration calibration = GetActiveCalibration();
            Point startPointInDeviceUnit = new Point(0.0, 0.0);
            Point endPointInDeviceUnit = isX ? new Point(1.0, 0.0) : new Point(0.0, 1.0);
            Point startPointInPixel = calibration.ConvertDevicePositionToCameraPoint(startPointInDeviceUnit);
            Point endPointInPixel = calibration.ConvertDevicePositionToCameraPoint(endPointInDeviceUnit);

            // A vector length, so it stays positive even if the calibration flips or rotates the
            // axis.
            return (endPointInPixel - startPointInPixel).Length;
        }

        /// <summary>
        /// Calculates the scale factor.
        /// </summary>
        /// <returns>Point.</returns>
        private Point _CalculateScaleFactor()
        {
            // X holds the pixels per device unit along X and Y holds the pixels per device unit
            // along Y; each one needs two calibration conversions.
            return new Point(
                this._CalculateDeviceUnitsInPixels(true),
                this._CalculateDeviceUnitsInPixels(false));
        }

        /// <summary>
        /// Gets the region line count and pixel count.
        /// </summary>
        /// <param name="calibratedPolygonPoints">The calibrated polygon points.</param>
        /// <param name="lineCount">The line count.</param>
        /// <param name="pixelCount">The pixel count.</param>
        /// <param name="isPolygonRegion">if set to <c>true</c> [is polygon region].</param>
        private void _GetRegionLineCountAndPixelCount(
            IEnumerable<Point> calibratedPolygonPoints,
            out int lineCount,
            out int pixelCount,
            bool isPolygonRegion)
        {
            // get scale factor
            Point scaleFactor = this._CalculateScaleFactor();

            // get device range
            Rect deviceRange = this.DeviceRange;

            // adjust the calibrated polygon region settings by scale factor
            List<Point> scaledShapePoints =
                calibratedPolygonPoints.Select(point =>
                    new Point((point.X - deviceRange.Left) * scaleFactor.X, (point.Y - deviceRange.Top) * scaleFactor.Y)).ToList();

            // generate the run list using the shape point list.
            IList<PixelRun> runs;
            // The device range is scaled to pixels and truncated, e.g. width 800 at 0.5 pixel per
            // unit gives a 400-pixel grid.
            int adjustedWidth = (int)(deviceRange.Width * scaleFactor.X);
            int adjustedHeight = (int)(deviceRange.Height * scaleFactor.Y);
            if (isPolygonRegion)
            {
                runs = RunListUtilities.PolygonVertexToRunList(adjustedWidth, adjustedHeight, scaledShapePoints);
            }
            else
            {
                runs = RunListUtilities.PolylineVertexToRunList(adjustedWidth, adjustedHeight, scaledShapePoints);
            }

            // get the line count and pixel count;
            RunListUtilities.CalculateRunListHeightAndPixelCount(runs, out lineCount, out pixelCount);
        }


        /// <summary>
        /// Get paramter by id list
        /// </summary>
        /// <param name="parameters">parameters</param>
        /// <param name="parameterId">parameter indentifier</param>
        /// <returns>an exist parameter; null otherwise</returns>
        private AcquisitionClientParameter _GetParameter(
            CollectionParameter<AcquisitionClientParameter> parameters,
            string parameterId)
        {
            // null condition check
            if (!parameters.ContainsId(parameterId))
            {
                // Returns null instead of throwing; callers must check for null before use.
                return null;
            }

            return parameters[parameterId];
        }

        /// <summary>
        /// Get function action by id
        /// </summary>
        /// <param name="actions">actions</param>
        /// <param name="actionId">function action identifier</param>
        /// <returns>an exist action; null otherwise</returns>
        private AcquisitionClientAction _GetFunction(
            CollectionParameter<AcquisitionClientAction> actions,
            string actionId)
        {
            // null condition check
            if (!actions.ContainsId(actionId))
            {
                // Returns null instead of throwing; callers must check for null before use.
                return null;
            }
            return actions[actionId];
        }

        /// <summary>
        /// Internals the synchronous pulse shape.
        /// </summary>
        protected override void InternalSynchronousPulseShape()
        {
            FrapLogging.Debug(string.Format(CultureInfo.InvariantCulture, "Laser: InternalSynchronousPulseShape start"));
            var acquisitionManager = AcquisitionManager.Manager;
            var frapActiveDeviceName = acquisitionManager.Frap.DeviceName;

            // Wait for Control and Peripheral Queue to be empty
            DeviceQueueManager.PushWaitForAllPeripheralOperations();
            var laserPulseFunction = acquisitionManager.TryGetDeviceFunction(frapActiveDeviceName, "LaserPulseShapesAsyncStart");
            var laserPulseInProgressParam = acquisitionManager.TryGetDeviceParameter(frapActiveDeviceName, "LaserGetPulseInProgress");

            if (laserPulseFunction != null && laserPulseInProgressParam != null)
            {
                // The progress bar cycles 0 to 99 once every 10 s, with one step per 100 ms,
                // because the real pulse duration is unknown.
                var progress = 
                    ProgressStatusService.ProgressBegin(
                        s_notificationHelper.FacilityId, 
                        3601,
                        ProgressStatusOptions.None);
                try
                {
                    var startTime = DateTime.Now;

                    FrapLogging.Debug(string.Format(CultureInfo.InvariantCulture, "Laser: pulseFunction execute"));
                    laserPulseFunction.Execute(/*no-param-function*/null);
                    // Each poll blocks for up to 10 s while the device reports that a pulse is in
                    // progress; the loop ends only when it reports false.
                    while ((bool)laserPulseInProgressParam.SynchronousGetValue(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds))
                    {
                        var progressIndex = (int)((DateTime.Now - startTime).TotalMilliseconds / 100) % 100;
                        ProgressStatusService.ProgressContinue(progress, progressIndex, 100);
                        // Sleep(0) only yields the thread, so the loop runs as fast as the
                        // parameter reads return.
                        Thread.Sleep(0);
                    }
                }
                finally
                {
                    // The progress is always completed, even if Execute or polling throws.
                    ProgressStatusService.ProgressComplete(progress);
                }
            }
            else
            {
                throw new AcquisitionFailureException("Asynchronous pulse is not supported by the laser device");
            }

            // Wait for Control and Peripheral Queue to be finished
            DeviceQueueManager.WaitForQueueIdle(AcquisitionTimeoutConstant.WaitForDevicesTimeoutInMilliseconds);
            FrapLogging.Debug(string.Format(CultureInfo.InvariantCulture, "Laser: InternalSynchronousPulseShape end"));
        }
    }
}
