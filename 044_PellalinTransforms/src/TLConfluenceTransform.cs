/*
 * Segments cell confluence from one source image using a trained machine-learning model, on top of
 * MachineLearningTransformBase. The constructor declares a segmentation-producing transform with
 * morphometry measurement columns and fixes the image feature types and scales. The base class
 * reads these through GetImageFeatureInformation, and RunWithFeatures also passes them to the
 * native call. RunWithFeatures checks the parameters and the model string, fetches the source as
 * 16-bit pixels, and has the machine-learning library fill a same-sized buffer. Only on success
 * does it build the result data. Training results wrap the trained model string with the grow
 * distance and the wavelength.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Primitives.MachineLearning;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Transforms
{
    /// <summary>
    /// Shared creation means one instance is used by all importers, so the feature arrays built in
    /// the constructor are shared across runs.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    // ReSharper disable once InconsistentNaming
    class TLConfluenceTransform : MachineLearningTransformBase
    {
        private const int _Version = 1;

        private const string _ResultMaskId = "Result Mask";
        private ImageFeatureType[] _mFeatureInfoTypes;
        private double[][] _mFeatureInfoScales;

        /// <summary>
        /// Both arrays are paired by position, so "Average Intensity" goes with 13 and "Intensity"
        /// with 12; they must keep the same length.
        /// </summary>
        private static readonly string[] s_additionalFlColumnNames = new[] { "Average Intensity", "Intensity" };
        private static readonly int[] s_additionalFLColumnIndexes = new[] { 13, 12 };

        protected override IEnumerable<string> AdditionalFlColumnNames
        {
            get { return s_additionalFlColumnNames; }
        }

        protected override IList<int> AdditionalFLColumnIndexes
        {
            get { return s_additionalFLColumnIndexes; }
        }

        public TLConfluenceTransform() :
            base("MachineLearning.TLConfluency", _Version)
        {
            const bool is_spatial = false;
            const bool is_implemented = true;
            const bool is_shared_memory_allowed = true;
            const bool is_visible = true;
            const bool supports_batch = true;

            // The morphometry column names are declared as the per-object measurements this
            // transform produces.
            var resultColumnNames = MorphometryCalculations.ColumnNames;

            Properties = new TransformBaseProperties(
                displayName: UserStrings.TLConfluenceDisplayName,
                version: _Version,
                acceptsSegmentation: false,
                producesSegmentation: true,
                objectMeasurementColumnNames: resultColumnNames,
                acceptsPixels: true,
                producesPixels: false,
                isAdditionalPlaneAllowed: false,
                renumberObjectID: true);

            _CreateImageFeatureInfos();
        }

        /// <summary>
        /// Each feature type is paired with the row of scales at the same index: Hist uses 1.0, 2.0
        /// and 4.5, and LBP and GLCM each use 1.5 and 3.0. The two arrays must stay the same
        /// length.
        /// </summary>
        private void _CreateImageFeatureInfos()
        {
            _mFeatureInfoTypes = new ImageFeatureType[]{
                ImageFeatureType.Hist,
                ImageFeatureType.LBP, 
                ImageFeatureType.GLCM
            };

            _mFeatureInfoScales = new[]{new[]{1.0, 2.0, 4.5},
                                        new[]{1.5, 3.0},
                                        new[]{1.5, 3.0}};
        }

        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();
            var inputParameters = new MachineLearningTransformInputParameters();
            var inputImageNames = new PellalinInputImageNames(UserStrings.TLCountCellsDisplayName);

            var outputMaskNames = new OutputMaskNames();
            // This is the only output mask added, which is why RunWithFeatures reads
            // OutputMaskNames[0].
            outputMaskNames.AddName(_ResultMaskId,
                DefaultResultMaskName,
                DefaultResultMaskName,
                UserStrings.TLConfluenceDisplayName);

            const int version = _Version;
            var uniqueId = UniqueId;
            // default transform parameters
            var parameters = new MachineLearningTransformParameters(
                displayName: UserStrings.TLConfluenceDisplayName,
                transformId: uniqueId,
                version: version,
                inputParameters: inputParameters,
                inputImageNames: inputImageNames,
                inputMaskNames: new InputMaskNames(),
                outputImageNames: new OutputImageNames(),
                outputMaskNames: outputMaskNames);

            return parameters;
        }

        /// <summary>
        /// The wavelength is ignored: every call returns the same two array instances built by the
        /// constructor.
        /// </summary>
        protected override void GetImageFeatureInformation(out ImageFeatureType[] featureInfoTypes, out double[][] featureInfoScales, double wavelength)
        {
            featureInfoTypes = _mFeatureInfoTypes;
            featureInfoScales = _mFeatureInfoScales;
        }

        public override unsafe void RunWithFeatures(MachineLearningTransformParameters parameters, IDataSource sourceData, IDataSink resultData, ImageFeaturesHandle imageFeaturesHandle)
        {
            base.RunWithFeatures(parameters, sourceData, resultData, imageFeaturesHandle);

            var inputParameters = parameters.MachineLearningTransformInputParameters;
            if (inputParameters == null)
            {
                throw new ArgumentException("Invalid input parameters");
            }

            var inputImageNames = parameters.PellalinInputImageNames;
            if (inputImageNames == null)
            {
                throw new ArgumentException("Invalid input parameters");
            }

            if (parameters.OutputMaskNames == null)
            {
                throw new ArgumentException("Invalid input parameters");
            }

            // A null or empty model string means no training has happened, and the run stops with
            // a TransformFunctionException.
            var compressedSegmentationModel = inputParameters.CompressedSegmentationModel.GetValue();
            if (string.IsNullOrEmpty(compressedSegmentationModel))
            {
                throw new TransformFunctionException("Unable to run analysis. CountCells does not have a trained segmentation model.");
            }

            Pixels16 channel1Pixels;
            PlaneMetadata channel1PlaneMetadata;
            ObtainSourceDataAs16Bit(sourceData, inputImageNames.SegmentationImage.GetValue(),
                                    out channel1Pixels, out channel1PlaneMetadata);

            // The segmentation wavelength is obtained first because GetAdditionalSources needs it
            // to pick the extra sources.
            var segmentationWavelength = GetSegmentationWavelength(parameters, sourceData);
            var additionalSources = GetAdditionalSources(parameters, sourceData,
                segmentationWavelength);

            // Create temporary spaces to hold this stuff
            Pixels16 cellPixels16 = new Pixels16(channel1Pixels.Width, channel1Pixels.Height);

            // The native call gets raw pointers, sizes and bit depths for the input and for an
            // output buffer of the same dimensions. It returns false instead of throwing, and in
            // that case no result is added to resultData.
            bool gotSegmentationResult = MachineLearningLibraryManager.MachineLearningLibrary.
                CellConfluencySegmentation(
                    channel1Pixels.PixelData.ToPointer(), channel1Pixels.Width, channel1Pixels.Height, channel1Pixels.BitDepth,
                    cellPixels16.PixelData.ToPointer(), cellPixels16.Width, cellPixels16.Height, cellPixels16.BitDepth,
                    _mFeatureInfoTypes, _mFeatureInfoScales,
                    compressedSegmentationModel, imageFeaturesHandle);

            if (gotSegmentationResult)
            {
                // Create results
                CreateMultiChannelResultData(inputParameters, channel1PlaneMetadata,
                    channel1Pixels, additionalSources, cellPixels16, null,
                    resultData, parameters.OutputMaskNames[0].GetValue(),
                    segmentationWavelength);
            };

            // Only raw pointers reached the native call, so these calls keep the managed owners
            // alive until this point; the features handle may be null and is checked first.
            GC.KeepAlive(channel1Pixels);
            GC.KeepAlive(cellPixels16);
            if (imageFeaturesHandle != null)
            {
                GC.KeepAlive(imageFeaturesHandle);
            }
        }

        /// <summary>
        /// Both inputs are checked before the training parameters are built from the model, the
        /// object grow distance and the segmentation wavelength.
        /// </summary>
        protected override SegmentationTrainingParameters CreateSegmentationTrainingResult(ISegmentationTrainingInputs segmentationTrainingInputs, string trainedSegmentationModel)
        {
            if (segmentationTrainingInputs == null)
            {
                throw new ArgumentNullException("segmentationTrainingInputs");
            }

            if (string.IsNullOrEmpty(trainedSegmentationModel))
            {
                throw new TransformFunctionException("@invalid segmentationModel");
            }

            var result = new SegmentationTrainingParameters(trainedSegmentationModel,
                segmentationTrainingInputs.ObjectGrowDistance, 
                segmentationTrainingInputs.SegmentationWavelength);
            return result;
        }
    }
}
