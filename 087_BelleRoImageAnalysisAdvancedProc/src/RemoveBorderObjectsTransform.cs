using System.ComponentModel.Composition;
using System;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// RemoveBorderObjects transform for Objects
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RemoveBorderObjectsTransform : MaskProcessingTransformBase
    {
        /// <summary>
        /// version has to be incremented when the transform parameters are changed
        /// </summary>
        private const int _version = 1;

        /// <summary>
        /// Initializes a new instance of the RemoveBorderObjectsTransform class.
        /// </summary>
        public RemoveBorderObjectsTransform() 
            : base("AdvancedProcessing.RemoveBorderObjects", UserStrings.RemoveBorderObjectsTransformName, _version)
        {
        }

        /// <summary>
        /// Creates the default parameters for this transform
        /// </summary>
        /// <returns>Returns the transform parameters</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();
            // One input mask and no settings; the border behaviour is fixed by the two literal
            // flags passed below.
            TransformParameters parameters = this.CreateSingleInputMaskParameters(new NoInputParameters(), UserStrings.RemoveBorderObjectsTransformName);
            return parameters;
        }

        /// <summary>
        /// Run the RemoveBorderObjects transform.  This is the internal implementation.  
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
            // Hold and Release bracket the native call so the pixel pointer stays valid
            // throughout.
            bool success;
            try
            {
                segmentationPixels.Hold();
                // The two trailing flags are fixed, so users cannot change this behaviour through
                // parameters.
                success = AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.BorderObjects(segmentationPixels.PixelData.ToPointer(), segmentationPixels.Width, segmentationPixels.Height, segmentationPixels.BitDepth,
                    resultPixels, resultWidth, resultHeight, resultDepth, false, true);
            }
            finally
            {
                segmentationPixels.Release();
            }
            return success;
        }
    }
}
