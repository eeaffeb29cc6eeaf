/*
 * Declares a transform contract that extends ITransformFunction with machine-learning steps. It
 * turns pixel lists at one wavelength into feature handles and trains segmentation from annotated
 * inputs. It then runs with parameters from CreateMachineLearningParameterList plus an image
 * feature handle. ImageFeaturesHandle is the type shared by CalculateImageFeatures, the training
 * inputs and RunWithFeatures.
 */
using System.Collections.Generic;
using BelleRo.ImageAnalysis.AdvancedProcessing;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Primitives.MachineLearning;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

namespace Pellalin.Transforms
{
    public interface IMachineLearningTransform : ITransformFunction
    {
        ICollection<ImageFeaturesHandle> CalculateImageFeatures(
            IEnumerable<IPixels> pixelList, 
            double wavelength);

        SegmentationTrainingParameters TrainSegmentation(
            ISegmentationTrainingInputs trainingInputs);
        
        /// <summary>
        /// The feature handle is passed separately from source and sink data.
        /// </summary>
        void RunWithFeatures(
            MachineLearningTransformParameters parameters,
            IDataSource sourceData,
            IDataSink resultData,
            ImageFeaturesHandle imageFeaturesHandle);

        MachineLearningTransformParameters CreateMachineLearningParameterList();

        /// <summary>
        /// The ordered column names take both the segmentation wavelength and the full set of
        /// wavelengths.
        /// </summary>
        IEnumerable<string> GetOrderedMeasurementColumnNames(
            double segmentationWavelength, 
            IEnumerable<double> allWavelengths);
    }
}
