/*
 * Measures the objects of an existing segmentation mask against one or more source images, and
 * writes both a copy of that mask and per-object measurement rows to the result.
 * CreateDefaultParameterList builds the parameter set from the nested parameter and name classes,
 * and Run accepts only parameters of those exact types. With a single source image, or when
 * additional planes are not allowed, measurements go straight to the result sink. Otherwise each
 * image is measured into its own memory sink. _AddMeasurementData then widens the rows from image
 * 0 and fills them, in image order, with seven intensity values from each later image before the
 * rows are written out.
 */
namespace BelleRo.ImageAnalysis.Transforms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;

    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Transforms;
    using BelleRo.StatusOutput;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MeasureRegionsTransform : TransformBase
    {
        private const int _version = 1;
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(MeasureRegionsTransform));
        /// <summary>
        /// Count of intensity values taken from each image after the first; it sizes the widened
        /// rows and the number of extra column names per image.
        /// </summary>
        private const int _numberOfIntensityMeasurementPerChannel = 7;
        /// <summary>
        /// Offset of the first intensity value, both in a measurement row and in
        /// MorphometryCalculations.ColumnNames; the seven values from here onward are repeated once
        /// per extra image.
        /// </summary>
        private const int _intensityMeasurementStartIndex = 10;
        /// <summary>
        /// Ids handed to the parameter and name slots created in the nested classes below; Run
        /// later reads those slots through the typed properties, not by id.
        /// </summary>
        public const string StandardAreaId = "StandardArea";
        public const string AreAllChannelsUsedId = "AreAllChannelsUsed";
        public const string LineLengthId = "lineLength";

        public const string RegionSourceId = "Region Source";
        public const string RegionSourceMaskId = "Region Mask";
        public const string ResultMaskId = "Result Mask";

        public MeasureRegionsTransform()
            : base("Measure Regions", _version)
        {
            // The column list given here is only the base morphometry set; the extra per-image
            // columns are added later by GetOrderedMeasurementColumnNames, once the image count is
            // known.
            this.Properties = new TransformBaseProperties(
                    UserStrings.MeasureRegionsDisplayName,
                    _version,
                    true,
                    true,
                    MorphometryCalculations.ColumnNames,
                    true,
                    false,
                    false,
                    false);
        }

        /// <summary>
        /// Builds a fresh parameter set on each call. Run checks for the nested types created here
        /// with as-casts, so a set built by any other transform fails validation there. Only a
        /// result mask is declared as output, with no output images.
        /// </summary>
        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();
            var inputParameters = new MeasureRegionsInputParameters();
            var inputImageNames = new MeasureRegionInputNames();
            var inputMaskNames = new MeasureRegionInputMaskNames();
            var outputMaskNames = new MeasureRegionOutputMaskNames();
            var parameters = new TransformParameters(
                UserStrings.MeasureRegionsDisplayName, 
                this.UniqueId,
                _version,
                inputParameters,
                inputImageNames,
                inputMaskNames,
                new OutputImageNames(),
                outputMaskNames,
                null);
            return parameters;
        }

        /// <summary>
        /// Holds the user inputs. StandardArea defaults to 1 and is persisted, and the all-channels
        /// flag defaults to false and is persisted. LineLengths is a hidden, non-persisted
        /// collection that Run passes to the morphometry calculation and rejects when null.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class MeasureRegionsInputParameters : InputParametersBase
        {
            public ValueParameter<double> StandardArea { get; private set; }

            private ValueParameter<bool> AreAllChannelUsed { get; set; }

            public CollectionParameter<ValueParameter<double>> LineLengths { get; private set; }

            public MeasureRegionsInputParameters()
            {
                this.StandardArea = ValueParameter<double>.Create(this, StandardAreaId, UserStrings.StandardAreaDisplayName, UserStrings.StandardAreaDescription, 1);
                this.StandardArea.SetIsPersistent(true);
                this.StandardArea.SetExtendedData("InputColumnNameAndId", UserStrings.StandardAreaDisplayName);
                this.AreAllChannelUsed = ValueParameter<bool>.Create(this, AreAllChannelsUsedId, UserStrings.AllChannelsAreUsedDisplayName, UserStrings.AllChannelsAreUsedDescription, false);
                this.AreAllChannelUsed.SetIsPersistent(true);
                this.AreAllChannelUsed.SetExtendedData("InputColumnNameAndId", UserStrings.AllChannelsAreUsedDisplayName);
                this.LineLengths = CollectionParameter<ValueParameter<double>>.Create(this, LineLengthId, string.Empty, string.Empty);
                this.LineLengths.SetIsVisible(false);
                this.LineLengths.SetIsPersistent(false);
            }
        }

        /// <summary>
        /// Declares the single source image slot; RegionSource reads index 0 because only one name
        /// is ever added.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class MeasureRegionInputNames : InputImageNames
        {
            public ValueParameter<string> RegionSource
            {
                get { return this[0]; }
            }

            public MeasureRegionInputNames()
            {
                this.AddName(RegionSourceId, UserStrings.RegionSourceImageName, UserStrings.RegionSourceImageName, UserStrings.MeasureRegionsDisplayName);
            }
        }

        /// <summary>
        /// Declares the single input mask slot, defaulting to the standard source mask name; Run
        /// reads the segmentation to measure from it.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class MeasureRegionInputMaskNames : InputMaskNames
        {
            public ValueParameter<string> RegionMaskSource
            {
                get { return this[0]; }
            }

            public MeasureRegionInputMaskNames()
            {
                this.AddName(RegionSourceMaskId, DefaultSourceMaskName, DefaultSourceMaskName, UserStrings.MeasureRegionsDisplayName);
            }
        }

        /// <summary>
        /// Declares the single output mask slot; Run stores the cloned input segmentation under
        /// this name.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class MeasureRegionOutputMaskNames : OutputMaskNames
        {
            public ValueParameter<string> ResultMask
            {
                get { return this[0]; }
            }

            public MeasureRegionOutputMaskNames()
            {
                this.AddName(ResultMaskId, DefaultResultMaskName, DefaultResultMaskName, UserStrings.MeasureRegionsDisplayName);
            }
        }

        /// <summary>
        /// Returns the base columns followed by one block of seven names per extra image. Image 0
        /// is covered by the base columns, so the loop starts at 1. Each name combines
        /// ColumnNames[10] to ColumnNames[16] with the image index through
        /// MeasureRegionColumnNameChannelAppendix. For example, three source images give two blocks
        /// and fourteen extra names, and the last one pairs ColumnNames[16] with index 2. With one
        /// image, the list equals ColumnNames.
        /// </summary>
        protected override IEnumerable<string> GetOrderedMeasurementColumnNames(TransformParameters parameters, IDataSource dataSource)
        {
            int additionalChannelCount = dataSource.SourcePixelsCount;
            var columnNames = MorphometryCalculations.ColumnNames.ToList();
            for (int i = 1; i < additionalChannelCount; i++)
            {
                for (int j = 0; j < _numberOfIntensityMeasurementPerChannel; j++)
                {
                    var columnName = string.Format(
                        CultureInfo.InvariantCulture, 
                        UserStrings.MeasureRegionColumnNameChannelAppendix, 
                        MorphometryCalculations.ColumnNames[_intensityMeasurementStartIndex + j],
                        i);
                    columnNames.Add(columnName);
                }
            }

            return columnNames;
        }

        public override void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            base.Run(parameters, sourceData, resultData);
            // Validation comes first. Each as-cast yields null when the parameters were not built
            // by CreateDefaultParameterList above, and an ArgumentException is thrown before any
            // pixels or segmentation are held.
            var inputParameters = parameters.InputParameters as MeasureRegionsInputParameters;
            if (inputParameters == null) 
            { 
                throw new ArgumentException("Invalid parameters"); 
            }

            var inputImageNames = parameters.InputImageNames as MeasureRegionInputNames;
            if (inputImageNames == null)
            {
                throw new ArgumentException("Parameters do not match transform");
            }

            var inputMaskNames = parameters.InputMaskNames as MeasureRegionInputMaskNames;
            if (inputMaskNames == null)
            {
                throw new ArgumentException("Parameters do not match transform");
            }

            var outputMaskNames = parameters.OutputMaskNames as MeasureRegionOutputMaskNames;
            if (outputMaskNames == null)
            {
                throw new ArgumentException("Parameters do not match transform");
            }

            // Checked here because both measurement branches below pass LineLengths on unchanged.
            var lineLengths = inputParameters.LineLengths;
            if (lineLengths == null)
            {
                throw new ArgumentException("Invalid parameters");
            }

            // Gets the source pixels
            Pixels sourcePixels;
            PlaneMetadata sourceImagePlaneMetadata;
            sourceData.GetSourcePixelsData(inputImageNames.RegionSource.GetValue(), out sourcePixels, out sourceImagePlaneMetadata);
            if (sourcePixels == null)
            {
                throw new ArgumentException("source pixels null");
            }

            // Held until the end of Run. This image's metadata supplies the calibration for both
            // branches, but only the single-image branch measures these pixels directly.
            sourcePixels.Hold();

            double calibrationX, calibrationY;
            Calibration.GetCalibration(sourceImagePlaneMetadata, out calibrationX, out calibrationY);

            // gets the source segmentation
            PlaneSegmentation sourceSegmentation;
            PlaneMetadata sourcePlaneMetadata;
            sourceData.GetSourceSegmentationData(
                inputMaskNames.RegionMaskSource.GetValue(),
                out sourceSegmentation,
                out sourcePlaneMetadata);
            if (sourceSegmentation == null)
            {
                throw new TransformFunctionException("Cannot run MeasureRegionsTransform if plane segmentation is null");
            }

            // Held until the end of Run. Both branches measure this segmentation, while the result
            // mask receives a clone of it.
            sourceSegmentation.Hold();
            s_log.DebugFormat(
                CultureInfo.InvariantCulture, 
                "Run called with {0} segmentation objects", 
                sourceSegmentation.TotalNumberOfObjects);
            
            // Copies out everything in the source segmentation
            PlaneSegmentation segmentationStartingPoint = sourceSegmentation.Clone();

            // puts the copied over segmentation to the result
            resultData.AddResultSegmentationData(outputMaskNames.ResultMask.GetValue(), segmentationStartingPoint, sourceImagePlaneMetadata);
            TransformMorphometryCalculations morphometryCalculations = new TransformMorphometryCalculations();

            // The image count comes from the data source as a whole, not from the chosen region
            // source, so the multi-image loop visits every index from 0 up to this count; zero or
            // less is rejected.
            int sourceImageCount = sourceData.SourcePixelsCount;
            if (sourceImageCount <= 0)
            {
                throw new ArgumentException("Invalid sourceData");
            }

            // allows additional planes to exist.
            if (this.Properties.AllowAdditionalPlanes.GetValue() && sourceImageCount > 1)
            {
                // One widened row per object. Image 0 creates these rows, and every later image
                // fills in its block, matched by row position.
                IList<double[]> multiPlaneMeasurementResults = new List<double[]>();
                for (int additionalChannelIndex = 0; additionalChannelIndex < sourceImageCount; additionalChannelIndex++)
                {
                    // Each image gets its own sink so its rows can be read back through
                    // ObjectMeasurementResults and merged, instead of being written to the result
                    // directly.
                    var memoryDataSink = new MemoryDataSink();
                    memoryDataSink.Hold();
                    Pixels channelPixels = null;
                    PlaneMetadata channelPlaneMetadata = default(PlaneMetadata);
                    sourceData.GetSourcePixelsDataByIndex(
                        additionalChannelIndex,
                        out channelPixels,
                        out channelPlaneMetadata);
                    // The pixels fetched by index can be null. Hold and Release are then skipped,
                    // and null is passed to the calculation for that image.
                    if (channelPixels != null)
                    {
                        channelPixels.Hold();
                    }
                    
                    // The calculation receives false for image 0 and true for every later image.
                    bool addOrSetMeasurements = true;
                    if (additionalChannelIndex == 0)
                    {
                        addOrSetMeasurements = false;
                    }

                    morphometryCalculations.CalculateMorphometryMeasurements(
                        memoryDataSink,
                        sourceSegmentation,
                        channelPixels,
                        lineLengths,
                        inputParameters.StandardArea.GetValue(),
                        calibrationX,
                        calibrationY,
                        addOrSetMeasurements);
                    var morphometryMeasurements = memoryDataSink.ObjectMeasurementResults;
                    // Must run in index order: image 0 creates the rows that later images copy
                    // into, so processing a later image first would hit the row-count check.
                    _AddMeasurementData(
                        sourceImageCount, 
                        additionalChannelIndex, 
                        morphometryMeasurements, 
                        multiPlaneMeasurementResults);
                    if (channelPixels != null)
                    {
                        channelPixels.Release();
                    }
                    memoryDataSink.Release();
                }

                foreach (var measurements in multiPlaneMeasurementResults)
                {
                    // Every merged row is written at the same zeroed plane location, and the first
                    // value of the row, truncated to int, is passed alongside it.
                    var measurementPosition = new SinglePlaneLocation(0, 0, 0, 0);
                    resultData.AddResultMeasurements(measurementPosition, (int)measurements[0], measurements);
                }
            }
            else
            {
                // Single-image path: the calculation writes to the result sink itself, and no
                // extra per-image columns are filled.
                s_log.Debug("Calling morphometryCalculations.CalculateMorphometryMeasurements");
                morphometryCalculations.CalculateMorphometryMeasurements(
                    resultData,
                    sourceSegmentation,
                    sourcePixels,
                    lineLengths,
                    inputParameters.StandardArea.GetValue(),
                    calibrationX,
                    calibrationY,
                    false);
            }

            // These releases pair with the Hold calls on the source pixels and segmentation above;
            // the cloned segmentation given to the result is not held or released here.
            sourcePixels.Release();
            sourceSegmentation.Release();
        }

        /// <summary>
        /// Merges one image's measurement rows into the shared list. Image 0 creates new widened
        /// rows. Every later image copies its intensity block into the rows already there, row i to
        /// row i.
        /// </summary>
        private void _AddMeasurementData(
            int sourceDataCount,
            int channelIndex, 
            IList<double[]> morphometryMeasurements,
            IList<double[]> multiChannelMeasurementResults)
        {
            if (channelIndex == 0)
            {
                foreach (var morphometryMeasurement in morphometryMeasurements)
                {
                    // The array is widened by seven slots for each image after the first, and the
                    // original values are copied to the front. A 30-value row with three images
                    // becomes 44 values: 30 + 7 × 2.
                    double[] measurementResult =
                        new double[morphometryMeasurement.Length + (_numberOfIntensityMeasurementPerChannel * (sourceDataCount - 1))];
                    Array.Copy(morphometryMeasurement, measurementResult, morphometryMeasurement.Length);
                    multiChannelMeasurementResults.Add(measurementResult);
                }
            }
            else
            {
                // Rows are paired by position, so a later image must report exactly as many
                // objects as image 0.
                if (multiChannelMeasurementResults.Count != morphometryMeasurements.Count)
                {
                    throw new TransformFunctionException("Invalid measurement results");
                }

                for (int i = 0; i < morphometryMeasurements.Count; i++)
                {
                    // Values 10 to 16 of the image's row go to offset 28 plus seven for each image
                    // after the first. Image 1 writes at 28 to 34, and image 2 at 35 to 41.
                    Array.Copy(
                        morphometryMeasurements[i],
                        _intensityMeasurementStartIndex,
                        multiChannelMeasurementResults[i],
                        28 + (_numberOfIntensityMeasurementPerChannel * (channelIndex - 1)),
                        7);
                }
            }
        }
    }
}
