namespace BelleRo.ImageAnalysis.Transforms
{
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.StatusOutput;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Image.Arithmetic;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// Summary description for TransformMorphometryCalculations
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Morphometry")]
    public class TransformMorphometryCalculations
    {
        /// <summary>
        /// StatusLog for this class
        /// </summary>
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(TransformMorphometryCalculations));

        /// <summary>
        /// The number of measurement data entries that we log
        /// </summary>
        public const int MeasurementDataLogCount = 28;

        /// <summary>
        /// Given a planeSegmentation and sourcePixels - using our morphometryCalculations.MeasureObject,
        /// this function calculates the morphometry measurements and adds them to the resultData via calls to resultData.AddResultMeasurements
        /// </summary>
        /// <param name="resultData">The resultData that the results will be sent to via calls to resultData.AddResultMeasurements</param>
        /// <param name="planeSegmentation">The segmented source (only the segmented regions will be measured)</param>
        /// <param name="sourcePixels">The source (unsegmented) pixels</param>
        /// <param name="lineLengthCollection">Collection - indexed by object id - that contains user supplied lineLength data; this will be the fourth and final value in the resultData</param>
        /// <param name="standardArea">The scale factor for the standard area measurement; users can define a generic area for which they will calculate how many of x-size marks are present</param>
        /// <param name="calibrationX">The x calibration factor</param>
        /// <param name="calibrationY">The y calibration factor</param>
        /// <param name="isIntensityOnly">If true, only calculate those measurements that don't require shape information</param>
        /// <exception cref="TransformFunctionException"> threw if we don't have valid operating input state.</exception>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Morphometry")]
        public void CalculateMorphometryMeasurements(IDataSink resultData, PlaneSegmentation planeSegmentation, Pixels sourcePixels, CollectionParameter<ValueParameter<double>> lineLengthCollection, double standardArea, double calibrationX, double calibrationY, bool isIntensityOnly)
        {
            // Input
            if (sourcePixels == null)
            {
                // The pixels are checked for null before the hold and the conversion, because both
                // calls need a non-null object.
                throw new TransformFunctionException("Measure transform received null sourcePixels object");
            }

            sourcePixels.Hold();
            // Any bit depth is first converted to 16 bits; if the converted result is not
            // Pixels16, an exception is thrown.
            var sourcePixels16 = PixelOperations.ConvertAnyBitPixelsTo16BitPixels(sourcePixels) as Pixels16;
            if (sourcePixels16 == null)
            {
                throw new TransformFunctionException("Measure transform only handles 16bit images");
            }

            sourcePixels16.Hold();
            // From here on only the 16-bit copy is held; the original is released once it has been
            // converted.
            sourcePixels.Release();

            // These checks come after sourcePixels16 has been held, so a throw here leaves that
            // hold in place.
            if (resultData == null)
            {
                throw new TransformFunctionException("Measure transform received null resultData object");
            }

            if (planeSegmentation == null)
            {
                throw new TransformFunctionException("Measure transform received null segmentation");
            }

            planeSegmentation.Hold();

            // Yank out the object segmentaionts from the plane segmentation
            var objSegmentations = planeSegmentation.GetSegmentationObjects();
            s_log.DebugFormat(CultureInfo.InvariantCulture, "CalculateMorphometryMeasurements called with {0} segmentations", objSegmentations.Count);

            // Calculate morphometry measurements using the provided 16 bit source data, yanked out object segmentations, and user supplied parameters
            var morphometryCalculations = new MorphometryCalculations();
            foreach (var item in objSegmentations)
            {
                var cellNum = item.Key;

                // Each object is measured on its own, keyed by its object number. The last two
                // arguments are 0.
                var theResultMeasurements = morphometryCalculations.MeasureObject(sourcePixels16, item.Value, cellNum, isIntensityOnly, standardArea, calibrationX, calibrationY, 0, 0);

                // lineLength - will be in full size pixel coordinates after we call this...
                double lineLength = 0;
                // Object numbers are 1-based, so object N reads line length entry N-1. For
                // example, object 3 needs a collection of at least 3 entries and reads index 2.
                if (lineLengthCollection != null && lineLengthCollection.Count >= cellNum)
                {
                    lineLength = lineLengthCollection[cellNum - 1].GetValue();
                }

                // The last measurement slot, index 27, is overwritten with the line length scaled
                // by the X calibration, or with 0 when no line length is available.
                theResultMeasurements[MeasurementDataLogCount - 1] = lineLength * calibrationX;

                // Using a dummy plane and format location
                var resultPlane = new SinglePlaneLocation(0, 0, 0, 0);

                // Every object is recorded at the same dummy location, so only the object number
                // tells the rows apart.
                resultData.AddResultMeasurements(resultPlane, cellNum, theResultMeasurements);
            }

            // Free the pixels16
            sourcePixels16.Release();

            // Free the segmentation
            planeSegmentation.Release();
        }
    }
}
