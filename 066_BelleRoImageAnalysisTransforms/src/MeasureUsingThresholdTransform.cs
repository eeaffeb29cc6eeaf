/*
 * Thresholds a source image with a separately registered threshold transform, then measures the
 * resulting objects against the same image. Initialize must run before Run, because it looks that
 * transform up by unique id and fails if it is absent. Run copies its own threshold settings into
 * the other transform's default parameters and runs it into a private memory sink. It then copies
 * the produced objects into a new segmentation stored as the result mask, and writes their
 * morphometry measurements to the result sink.
 */
namespace BelleRo.ImageAnalysis.Transforms
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;

    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Transforms;

    public enum AutoThresholdTargetObjectsType
    {
        DarkObjects,
        BrightObjects,
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MeasureUsingThresholdTransform : TransformBase
    {
        private const int _version = 1;

        public const string ThresholdImageId = "Threshold Image";
        public const string ResultMaskId = "Result Mask";
        /// <summary>
        /// Set once in Initialize and reused by every Run. With the shared creation policy, MEF
        /// hands out a single instance, so all users of this transform share this reference.
        /// </summary>
        private ITransformFunction _thresholdTransform;

        public MeasureUsingThresholdTransform()
            : base("Measure Using Threshold", _version)
        {
            this.Properties = new TransformBaseProperties(
                    UserStrings.MeasureUsingThresholdDisplayName,
                    _version,
                    false,
                    true,
                    MorphometryCalculations.ColumnNames,
                    true,
                    false,
                    false,
                    true);
        }

        /// <summary>
        /// If no transform has the id "Transform.SimpleThreshold", initialization fails with
        /// TransformFunctionException, so Run never sees a null reference after a successful
        /// Initialize.
        /// </summary>
        public override void Initialize(ITransformCatalog transformCatalog, IExceptionReporter exceptionReporter)
        {
            base.Initialize(transformCatalog, exceptionReporter);
            _thresholdTransform = TransformCatalog.Catalog.GetTransformByUniqueId("Transform.SimpleThreshold");
            if (_thresholdTransform == null)
            {
                throw new TransformFunctionException(
                    "MeasureUsingThresholdTransform requires SimpleThresholdTransform which does not exist ");
            }
        }

        /// <summary>
        /// No input masks are declared, since the objects come from thresholding rather than from a
        /// mask, and no output images are declared either. Run checks for the nested types created
        /// here.
        /// </summary>
        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();
            var inputParameters = new MeasureUsingThresholdParameters();
            var inputImageNames = new MeasureUsingThresholdInputImageNames();
            var outputMaskNames = new MeasureUsingThresholdOutputMaskNames();
            var parameters = new TransformParameters(
                UserStrings.MeasureUsingThresholdDisplayName,
                this.UniqueId,
                _version,
                inputParameters,
                inputImageNames,
                new InputMaskNames(),
                new OutputImageNames(),
                outputMaskNames,
                null);
            return parameters;
        }

        /// <summary>
        /// Declares the single image slot, which is both thresholded and measured.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class MeasureUsingThresholdInputImageNames : InputImageNames
        {
            public ValueParameter<string> ThresholdImage
            {
                get { return this[0]; }
            }

            public MeasureUsingThresholdInputImageNames()
            {
                this.AddName(
                    ThresholdImageId,
                    UserStrings.MeasureUsingThresholdSourceImageName,
                    UserStrings.MeasureUsingThresholdSourceImageName,
                    UserStrings.MeasureUsingThresholdDisplayName);
            }
        }

        /// <summary>
        /// Declares the single output mask slot, which receives the copied threshold objects.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class MeasureUsingThresholdOutputMaskNames : OutputMaskNames
        {
            public ValueParameter<string> ResultMask
            {
                get { return this[0]; }
            }

            public MeasureUsingThresholdOutputMaskNames()
            {
                this.AddName(ResultMaskId, DefaultResultMaskName, UserStrings.MeasureUsingThresholdDisplayName, UserStrings.MeasureUsingThresholdDisplayName);
            }
        }

        public override void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData)
        {
            base.Run(parameters, sourceData, resultData);

            // Any set not built by CreateDefaultParameterList above fails one of these casts and
            // throws before anything is held.
            var inputParameters = parameters.InputParameters as MeasureUsingThresholdParameters;
            if (inputParameters == null)
            {
                throw new ArgumentException("Parameters do not match this transform.");
            }

            var inputImageNames = parameters.InputImageNames as MeasureUsingThresholdInputImageNames;
            if (inputImageNames == null)
            {
                throw new ArgumentException("Parameters do not match this transform.");
            }

            var outputMaskNames = parameters.OutputMaskNames as MeasureUsingThresholdOutputMaskNames;
            if (outputMaskNames == null)
            {
                throw new ArgumentException("Parameters do not match this transform.");
            }

            Pixels sourcePixels;
            PlaneMetadata inputImagePlaneMetadata;
            sourceData.GetSourcePixelsData(inputImageNames.ThresholdImage.GetValue(), out sourcePixels, out inputImagePlaneMetadata);
            if (sourcePixels == null)
            {
                throw new ArgumentException("Source pixels null");
            }

            // Held until the end of Run. Its metadata supplies the calibration, and its width and
            // height size the result segmentation.
            sourcePixels.Hold();
            double calibrationX, calibrationY;
            Calibration.GetCalibration(inputImagePlaneMetadata, out calibrationX, out calibrationY);

            // A private sink keeps the intermediate threshold output out of resultData; it is
            // disposed at the end of Run.
            MemoryDataSink thresholdDataSink = new MemoryDataSink();
            var thresholdTransformParameters = _thresholdTransform.CreateDefaultParameterList();
            var thresholdParameters = thresholdTransformParameters.InputParameters as SimpleThresholdParameters;
            if (thresholdParameters == null)
            {
                throw new TransformFunctionException("invalid input parameters obtained from simple threshold");
            }

            // Each setting is copied across by name, except that ExcludeTouchingEdgeObjects maps
            // onto ExcludeBorderObjects.
            thresholdParameters.LowThreshold.SetValue(inputParameters.LowThreshold.GetValue());
            thresholdParameters.HighThreshold.SetValue(inputParameters.HighThreshold.GetValue());
            thresholdParameters.Inclusive.SetValue(inputParameters.Inclusive.GetValue());
            thresholdParameters.ExcludeBorderObjects.SetValue(inputParameters.ExcludeTouchingEdgeObjects.GetValue());
            thresholdParameters.FillHoles.SetValue(inputParameters.FillHoles.GetValue());
            // The threshold transform's input slot is looked up with this class's ThresholdImageId
            // string, and it receives the same image name this transform measures.
            thresholdTransformParameters.InputImageNames[ThresholdImageId].SetValue(inputImageNames.ThresholdImage.GetValue());
            _thresholdTransform.Run(thresholdTransformParameters, sourceData, thresholdDataSink);

            // output of the thresholding is a segmentation.
            var resultMaskName = thresholdTransformParameters.OutputMaskNames[0].GetValue();
            PlaneSegmentation objectSegmentation;
            PlaneMetadata thresholdResultMetadata;
            thresholdDataSink.GetResultSegmentationData(resultMaskName, out objectSegmentation, out thresholdResultMetadata);
            if (objectSegmentation == null)
            {
                throw new TransformFunctionException("Cannot run MeasureUsingThresholdTransform if plane segmentation is null");
            }

            objectSegmentation.Hold();

            // Copies the thresholded objects over to a new segmentation for the result mask.
            PlaneSegmentation resultSegmentation = PlaneSegmentation.Create(sourcePixels.Width, sourcePixels.Height);
            foreach (var segmentationObject in objectSegmentation.GetSegmentationObjects())
            {
                resultSegmentation.AddObject(segmentationObject.Value);
            }

            resultData.AddResultSegmentationData(outputMaskNames.ResultMask.GetValue(), resultSegmentation, inputImagePlaneMetadata);

            TransformMorphometryCalculations morphometryCalculations = new TransformMorphometryCalculations();
            // Unlike the region transform, no line lengths are supplied here (null), and false is
            // passed as the final flag.
            morphometryCalculations.CalculateMorphometryMeasurements(
                resultData,
                objectSegmentation,
                sourcePixels,
                null,
                inputParameters.StandardArea.GetValue(),
                calibrationX,
                calibrationY,
                false);

            // These releases pair with the two Hold calls above. The threshold sink is disposed
            // only after the segmentation read from it has been released.
            sourcePixels.Release();
            objectSegmentation.Release();
            thresholdDataSink.Dispose();
        }
    }
}
