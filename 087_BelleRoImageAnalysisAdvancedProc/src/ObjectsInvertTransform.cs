using System.ComponentModel.Composition;
using System;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// ObjectsInvert transform for Objects
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ObjectsInvertTransform : MaskProcessingTransformBase
    {
        /// <summary>
        /// version has to be incremented when the transform parameters are changed
        /// </summary>
        private const int _version = 1;

        /// <summary>
        /// Initializes a new instance of the ObjectsInvertTransform class.
        /// </summary>
        public ObjectsInvertTransform() 
            : base("AdvancedProcessing.ObjectsInvert", UserStrings.ObjectsInvertTransformName, _version)
        {
        }

        /// <summary>
        /// Creates the default parameters for this transform
        /// </summary>
        /// <returns>Returns the transform parameters</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();
            // One input mask and no tunable settings: inversion needs nothing beyond the mask
            // itself.
            TransformParameters parameters = this.CreateSingleInputMaskParameters(new NoInputParameters(), UserStrings.ObjectsInvertTransformName);
            return parameters;
        }

        /// <summary>
        /// Run the ObjectsInvert transform.  This is the internal implementation.  
        /// </summary>
        /// <param name="parameters">The parameters to use when running this transform</param>
        /// <param name="sourceData">A data source</param>
        /// <param name="resultPixels">Buffer for results</param>
        /// <param name="resultWidth">Width of results buffer</param>
        /// <param name="resultHeight">Height of results buffer</param>
        /// <param name="resultDepth">Depth of results buffer</param>
        /// <returns>True if things worked.  False otherwise.</returns>
        [System.CLSCompliant(false)]
        protected internal override unsafe bool ProtectedRun(TransformParameters parameters, IDataSource sourceData, void* resultPixels,
                                            int resultWidth, int resultHeight, int resultDepth)
        {
            InputMaskNames imageNames = parameters.InputMaskNames;
            // Only the first mask name is used; any extra names are ignored.
            if (imageNames.Count < 1)
            {
                throw new ArgumentException("too few input masks");
            }
            PlaneSegmentation segmentation1;
            PlaneMetadata metadata1;
            sourceData.GetSourceSegmentationData(imageNames[0].GetValue(), out segmentation1, out metadata1);
            if (segmentation1 == null)
            {
                throw new ArgumentException("source segmentation1 is null");
            }
            Pixels segmentationPixels = segmentation1.GetCellMap();
            if (segmentationPixels == null)
            {
                throw new ArgumentException("segmentationPixels is null");
            }
            // The map is held only around the native call, and the finally releases it even if
            // Invert throws.
            bool success;
            try
            {
                segmentationPixels.Hold();
                // A false result is returned unchanged, so the caller decides how a failed
                // inversion is reported.
                success = AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.Invert(segmentationPixels.PixelData.ToPointer(), segmentationPixels.Width, segmentationPixels.Height, segmentationPixels.BitDepth, 
                    resultPixels, resultWidth, resultHeight, resultDepth);
            }
            finally
            {
                segmentationPixels.Release();
            }
            return success;
        }
    }
}
