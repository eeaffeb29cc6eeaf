// Stands in for the machine-learning library (segmentation and classification training and runs
// over native pixel buffers). The library is not here: every operation does nothing and returns
// false, which its callers report as a failed training or run.
using System;

namespace BelleRo.Primitives.MachineLearning
{
    /// <summary>
    /// Every operation here ignores its arguments and returns false. It writes nothing to the
    /// result pixel buffers and leaves each ref argument (feature handle, trained model, classes)
    /// as the caller passed it. It sets the out results to 0, or to null for the classification
    /// model, so a caller that reads them after the false return sees those values.
    /// </summary>
    [CLSCompliant(false)]
    public unsafe interface IMachineLearningOperations
    {
        bool CreateImageFeatures(void* pixels, int width, int height, int bitDepth,
            ImageFeatureType[] featureTypes, double[][] featureScales, ref ImageFeaturesHandle imageFeaturesHandle);

        bool CreateTrainingModel(IntPtr[] masks, int[] widths, int[] heights, int bitDepth,
            ImageFeaturesHandle[] imageFeatures, ref string trainedModel);

        bool CellSegmentation(void* sourcePixels, int sourceWidth, int sourceHeight, int sourceBitDepth,
            void* resultPixels, int resultWidth, int resultHeight, int resultBitDepth,
            ImageFeatureType[] featureTypes, double[][] featureScales,
            int parameter1, int parameter2, int parameter3, int parameter4, int parameter5,
            int propagationThreshold, int propagationRegulationFactor, int seedArea,
            string model, ImageFeaturesHandle imageFeaturesHandle);

        bool CalculateTLCellProcessingParameters(IntPtr[] images, IntPtr[] masks, int[] widths, int[] heights, int bitDepth,
            ImageFeaturesHandle[] imageFeatures, string model,
            int parameter1, int parameter2, int parameter3, int parameter4, int parameter5,
            out int objectGrowDistance, out int threshold, out int featureRegulationLevel);

        bool CellConfluencySegmentation(void* sourcePixels, int sourceWidth, int sourceHeight, int sourceBitDepth,
            void* resultPixels, int resultWidth, int resultHeight, int resultBitDepth,
            ImageFeatureType[] featureTypes, double[][] featureScales,
            string model, ImageFeaturesHandle imageFeaturesHandle);

        bool PerformObjectClassification(double[][] measurements, string model, ref int[] classes);

        bool CreateObjectClassificationTrainingModel(double[][] measurements, int[] labels, out string trainedModel);

        bool ShrinkCell(void* sourcePixels, int sourceWidth, int sourceHeight, int sourceBitDepth,
            void* resultPixels, int resultWidth, int resultHeight, int resultBitDepth, int scale, int iterations);
    }

    [CLSCompliant(false)]
    public unsafe class MachineLearningOperations : IMachineLearningOperations
    {
        public bool CreateImageFeatures(void* pixels, int width, int height, int bitDepth,
            ImageFeatureType[] featureTypes, double[][] featureScales, ref ImageFeaturesHandle imageFeaturesHandle)
        {
            return false;
        }

        public bool CreateTrainingModel(IntPtr[] masks, int[] widths, int[] heights, int bitDepth,
            ImageFeaturesHandle[] imageFeatures, ref string trainedModel)
        {
            return false;
        }

        public bool CellSegmentation(void* sourcePixels, int sourceWidth, int sourceHeight, int sourceBitDepth,
            void* resultPixels, int resultWidth, int resultHeight, int resultBitDepth,
            ImageFeatureType[] featureTypes, double[][] featureScales,
            int parameter1, int parameter2, int parameter3, int parameter4, int parameter5,
            int propagationThreshold, int propagationRegulationFactor, int seedArea,
            string model, ImageFeaturesHandle imageFeaturesHandle)
        {
            return false;
        }

        public bool CalculateTLCellProcessingParameters(IntPtr[] images, IntPtr[] masks, int[] widths, int[] heights, int bitDepth,
            ImageFeaturesHandle[] imageFeatures, string model,
            int parameter1, int parameter2, int parameter3, int parameter4, int parameter5,
            out int objectGrowDistance, out int threshold, out int featureRegulationLevel)
        {
            objectGrowDistance = 0;
            threshold = 0;
            featureRegulationLevel = 0;
            return false;
        }

        public bool CellConfluencySegmentation(void* sourcePixels, int sourceWidth, int sourceHeight, int sourceBitDepth,
            void* resultPixels, int resultWidth, int resultHeight, int resultBitDepth,
            ImageFeatureType[] featureTypes, double[][] featureScales,
            string model, ImageFeaturesHandle imageFeaturesHandle)
        {
            return false;
        }

        public bool PerformObjectClassification(double[][] measurements, string model, ref int[] classes)
        {
            return false;
        }

        public bool CreateObjectClassificationTrainingModel(double[][] measurements, int[] labels, out string trainedModel)
        {
            trainedModel = null;
            return false;
        }

        public bool ShrinkCell(void* sourcePixels, int sourceWidth, int sourceHeight, int sourceBitDepth,
            void* resultPixels, int resultWidth, int resultHeight, int resultBitDepth, int scale, int iterations)
        {
            return false;
        }
    }
}
