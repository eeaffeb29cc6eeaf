/*
 * Creates regions from a plane's pixels on a background job, by one of two routes: thresholding
 * the whole plane into object segmentations, or segmenting from a clicked seed point into a
 * contour with measurements. Each public start method replaces the job runner, resets Vertexes,
 * sets IsRegionCreationWorkRunning and calls BeginJob with its work handler and the shared
 * completion handler. The work handlers fetch pixels synchronously with a DisplayedMeasurement
 * hint and pass their results to the caller's callback from inside the job.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using BelleRo.ErrorHandling;
using BelleRo.ImageAnalysis.AdvancedProcessing;
using BelleRo.NX.DataVisualizationControls;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Transforms;

namespace BelleRo.NX.Logic
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class RegionCreator
    {
        private const string ResourceFacilityName = "BelleRo.NX.Logic";

        private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(ResourceFacilityName);

        /// <summary>
        /// Replaced by a new runner on every start call, so only the most recent job's runner is
        /// kept.
        /// </summary>
        private BackgroundJobRunner _regionCreatorRunner;

        /// <summary>
        /// Set only by the auto-find route, and only when segmentation returns more than two
        /// contour points. The auto-find start resets it to null, while the threshold route leaves
        /// it unchanged.
        /// </summary>
        public RegionMeasurementData MeasurementData { get; private set; }

        /// <summary>
        /// Reset to an empty collection when either job starts. The auto-find job then replaces it
        /// with its contour, which is null when no usable contour was found.
        /// </summary>
        public Collection<Point> Vertexes { get; private set; }

        public bool IsRegionCreationWorkRunning { get; private set; }

        /// <summary>
        /// Returns as soon as the job is queued. The callback receives the segmentations from the
        /// work handler, not from this method.
        /// </summary>
        public void AsynchronousConvertThresholdToRegions(IPlane plane, ThresholdDisplayParameters thresholdParameters, ConvertThresholdToRegionsCallback handleConvertThresholdToRegion)
        {
            if (plane == null)
            {
                throw new ArgumentNullException("plane");
            }

            if (thresholdParameters == null)
            {
                throw new ArgumentNullException("thresholdParameters");
            }

            if (handleConvertThresholdToRegion == null)
            {
                throw new ArgumentNullException("handleConvertThresholdToRegion");
            }

            _regionCreatorRunner = ThreadManager.CreateJobRunner("ConvertThresholdToRegions");

            var args = new ConvertThresholdToRegionsArguments()
                           {
                               Plane = plane,
                               ThresholdParameters = thresholdParameters,
                               ConvertThresholdToRegionsFunc = handleConvertThresholdToRegion
                           };

            Vertexes = new Collection<Point>();
            IsRegionCreationWorkRunning = true;
            _regionCreatorRunner.BeginJob(_HandleConvertThresholdToRegionsStart, _HandleJobCompleted, args);
        }

        private void _HandleConvertThresholdToRegionsStart(object sender, DoWorkEventArgs e)
        {
            var args = e.Argument as ConvertThresholdToRegionsArguments;
            if (args == null)
            {
                throw new ArgumentNullException(e.Argument.ToString());
            }

            var plane = args.Plane;
            var hint = ApplicationLogic.ResponsivenessLogic.GetNewHint(CacheRequestType.DisplayedMeasurement, true);
            var pixels = SynchronousPlaneDataAccess.GetPixelsFromPlane(plane, null, hint); // source pixels

            var thParams = args.ThresholdParameters;

            var handleConvertThresholdToRegion = args.ConvertThresholdToRegionsFunc;
            // Thresholds the source plane into an 8-bit mask, using the low, high and inclusive
            // values read from the display parameters.
            var thresholdPixels =
                PixelOperations.ThresholdTo8Bits(pixels, thParams.LowThreshold.GetValue(), thParams.HighThreshold.GetValue(), thParams.Inclusive.GetValue()) as Pixels; // threshold to 8 bit depth
            // The mask is widened to 16 bits because the segmentation call below takes Pixels16. A
            // failed cast with "as" yields null.
            var thresholdPixels16 = PixelOperations.ConvertAnyBitPixelsTo16BitPixels(thresholdPixels) as Pixels16; // convert to 16 bit pixels
            var objectSegmentations = SegmentationDataUtilities.ObjectSegmentationsFromBinaryMask(thresholdPixels16, false, true, false, false); // get object segmentations
            // Runs inside the work handler, so it finishes before _HandleJobCompleted clears
            // IsRegionCreationWorkRunning.
            handleConvertThresholdToRegion(objectSegmentations);
        }

        public void AsynchronousCreateAutoFindRegion(AutoFindRegionArguments autoFindRegionArguments)
        {
            if (autoFindRegionArguments == null)
            {
                throw new ArgumentNullException("autoFindRegionArguments");
            }

            // Checked up front because the work handler reads the plane without checking it.
            if (autoFindRegionArguments.Plane == null)
            {
                throw new ArgumentException(@"autoFindRegionArguments must contain a non null plane");
            }

            _regionCreatorRunner = ThreadManager.CreateJobRunner("AutoFindRegionJob");

            Vertexes = new Collection<Point>();
            MeasurementData = null;
            IsRegionCreationWorkRunning = true;
            _regionCreatorRunner.BeginJob(_HandleAutoFindStart, _HandleJobCompleted, autoFindRegionArguments);
        }

        /// <summary>
        /// e.Error holds any exception thrown by a work handler, so a failure reaches the user as
        /// notification 2201. The running flag is cleared either way.
        /// </summary>
        private void _HandleJobCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                s_notificationHelper.Error(2201, e.Error.Message);
            }

            IsRegionCreationWorkRunning = false;
        }

        private void _HandleAutoFindStart(object sender, DoWorkEventArgs e)
        {
            var args = e.Argument as AutoFindRegionArguments;
            if (args == null)
            {
                throw new ArgumentNullException(e.Argument.ToString());
            }

            _AutoFindAndCreateRegion(args);
        }

        /// <summary>
        /// Pixels and metadata are fetched with one hint. The metadata only feeds the calibration
        /// in _AutoFindRegion.
        /// </summary>
        private void _AutoFindAndCreateRegion(AutoFindRegionArguments autofindArgruments)
        {
            var requestHint = ApplicationLogic.ResponsivenessLogic.GetNewHint(CacheRequestType.DisplayedMeasurement, true);
            var pixels = SynchronousPlaneDataAccess.GetPixelsFromPlane(autofindArgruments.Plane, null, requestHint);
            var metadata = SynchronousPlaneDataAccess.GetMetadataFromPlane(autofindArgruments.Plane, null, requestHint);

            Vertexes = _AutoFindRegion(pixels, autofindArgruments.Position, autofindArgruments.FindDarkObjects, metadata);

            // The callback is optional. It receives Vertexes, which may be null, and
            // MeasurementData, which stays null unless a contour was found.
            if (autofindArgruments.CreateAutoRegionCallback != null)
            {
                autofindArgruments.CreateAutoRegionCallback(Vertexes, autofindArgruments.Position, MeasurementData);
            }
        }

        /// <summary>
        /// Marked unsafe because raw buffer pointers go to the native segmentation library. Returns
        /// null when the pixels cannot be made 16-bit or when the contour has two points or fewer.
        /// </summary>
        private unsafe Collection<Point> _AutoFindRegion(IPixels pixels, Point position, bool findDarkObjects, PlaneMetadata metadata)
        {
            var pixels16 = PixelOperations.ConvertAnyBitPixelsTo16BitPixels(pixels) as Pixels16;
            Collection<Point> result = null;
            if (pixels16 != null)
            {
                // Casting truncates, so a click at (10.7, 3.2) seeds the segmentation at pixel
                // (10, 3).
                int clickX = (int)position.X;
                int clickY = (int)position.Y;

                int width = pixels16.Width;
                int height = pixels16.Height;

                Pixels outputMask = Pixels.Factory(width, height, 16);
                int[] outputPointsXValues = null;
                int[] outputPointsYValues = null;
                int outputArea, outputRadius;

                // Hold and the matching Release calls below bracket the time the raw PixelData
                // pointers are in use.
                pixels16.Hold();
                outputMask.Hold();

                // Passes the source and mask buffers with their sizes and 16-bit depth, the seed
                // pixel and the dark-object flag. The outputs are parallel x and y point arrays,
                // an area and a radius.
                AdvancedProcessingLibraryManager.SegmentationLibrary.SeededBlobSegmentation(
                    pixels16.PixelData.ToPointer(),
                    width,
                    height,
                    16,
                    outputMask.PixelData.ToPointer(),
                    width,
                    height,
                    16,
                    clickX,
                    clickY,
                    findDarkObjects,
                    out outputPointsXValues,
                    out outputPointsYValues,
                    out outputArea,
                    out outputRadius);

                // Two points or fewer cannot outline an area, so such results leave result null
                // and MeasurementData untouched.
                if (outputPointsXValues.Length > 2)
                {
                    result = new Collection<Point>();

                    for (int i = 0; i < outputPointsXValues.Length; i++)
                    {
                        result.Add(new Point(outputPointsXValues[i], outputPointsYValues[i]));
                    }

                    var morphometry = new MorphometryCalculations();

                    // With no metadata both factors stay 1.0, so lengths remain in pixels.
                    double xCal = 1.0, yCal = 1.0;
                    if (metadata != null)
                    {
                        Calibration.GetCalibration(metadata, out xCal, out yCal);
                    }

                    double movingAxis, fixedAxis;
                    morphometry.CalculateLengthAndBreadth(result, xCal, yCal, out movingAxis, out fixedAxis); // get width and height

                    // Only the x factor is applied. For example, radius 12 with xCal 0.5 gives 12
                    // × 0.5 × 2 = 12.0.
                    double averageDiameter = outputRadius * xCal * 2;
                    // The length comes from the calibrated moving axis, while the area is passed
                    // on as the library returned it.
                    MeasurementData = new RegionMeasurementData(movingAxis, averageDiameter, outputArea);
                }

                pixels16.Release();
                outputMask.Release();
            }

            return result;
        }

        /// <summary>
        /// Carries the threshold job's inputs through BeginJob to the work handler as one object.
        /// </summary>
        private class ConvertThresholdToRegionsArguments
        {
            public IPlane Plane { get; set; }

            public ThresholdDisplayParameters ThresholdParameters { get; set; }

            public ConvertThresholdToRegionsCallback ConvertThresholdToRegionsFunc { get; set; }
        }
    }
}
