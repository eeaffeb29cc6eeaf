using System.ComponentModel.Composition;
using System;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Average Filter transform for Objects
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AverageFilterTransform : MorphologyTransformBase
    {
        /// <summary>
        /// Initializes a new instance of the AverageFilterTransform class.
        /// </summary>
        public AverageFilterTransform()
            : base("AdvancedProcessing.AverageFilter", UserStrings.AverageFilterTransformName, 1)
        {
        }

        /// <summary>
        /// Creates the default parameters for this transform
        /// </summary>
        /// <returns>Returns the transform parameters</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            return this.CreateInputParameters(new AverageFilterInputParameters(), UserStrings.AverageFilterTransformName);
        }

        /// <summary>
        /// Run the transform.  This is in addition to the transform specific processing.
        /// </summary>
        /// <param name="parameters">transform parameters</param>
        /// <param name="sourcePixels">source pixels</param>
        /// <param name="sourceWidth">source width</param>
        /// <param name="sourceHeight">source height</param>
        /// <param name="sourceDepth">source bit depth</param>
        /// <param name="resultPixels">result buffer</param>
        /// <param name="resultWidth">result width</param>
        /// <param name="resultHeight">result height</param>
        /// <param name="resultDepth">result bitdpeth</param>
        /// <returns>boolean result</returns>
        [System.CLSCompliant(false)]
        protected internal override unsafe bool ProtectedRun(TransformParameters parameters, void* sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth, void* resultPixels, int resultWidth, int resultHeight, int resultDepth)
        {
            // A mismatched parameter type throws here, whereas the arithmetic transforms return
            // false.
            AverageFilterInputParameters averageFilterParameters = parameters.InputParameters as AverageFilterInputParameters;
            if (averageFilterParameters == null)
            {
                throw new ArgumentException("parameters not valid for this transform");
            }
            int filterWidth = averageFilterParameters.Width.GetValue();
            int filterHeight = averageFilterParameters.Height.GetValue();
            // Filter width and height are passed unchecked; any limits on them are enforced inside
            // AverageFilter.
            return AdvancedProcessingLibraryManager.FilterLibrary.AverageFilter(sourcePixels, sourceWidth, sourceHeight, sourceDepth, resultPixels, resultWidth, resultHeight, resultDepth, filterWidth, filterHeight);
        }
    }
}
