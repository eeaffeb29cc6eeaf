using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Represents the class object for the Laplacian of Gaussian Filter Morphology transform function.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]   
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly")]
    [Export(typeof(ITransformFunction))]
    public class LoGFilterTransform : MorphologyTransformBase
    {
        /// <summary>
        /// Version number passed to the base class with the id, so it identifies this parameter
        /// layout alongside the transform id.
        /// </summary>
        private const int _version = 1;

        #region Constructor.

        /// <summary>
        /// A simple constructor that initializes the object with the given data.
        /// </summary>
        public LoGFilterTransform()
            : base("AdvancedProcessing.LoGFilter", UserStrings.LoGFilterTransformName, _version)
        {
        }

        #endregion // Constructor.

        #region Functions

        /// <summary>
        ///  Creates a transform parameter.
        /// </summary>
        public override TransformParameters CreateDefaultParameterList()
        {
            // The parameter object is fresh per call, so each caller gets its own undoable
            // MinWidth and MaxWidth values.
            return CreateInputParameters(new LoGFilterInputParameters(), UserStrings.LoGFilterTransformName);
        }

        /// <summary>
        /// Runs the transform.
        /// </summary>
        /// <param name="parameters">The input parameters.</param>
        /// <param name="sourcePixels">The source image pixels.</param>
        /// <param name="sourceWidth">The width of the source image.</param>
        /// <param name="sourceHeight">The height of the source image.</param>
        /// <param name="sourceDepth">The depth of the source iamge.</param>
        /// <param name="resultPixels">The result image pixels.</param>
        /// <param name="resultWidth">The width of the result image.</param>
        /// <param name="resultHeight">The height of the result image.</param>
        /// <param name="resultDepth">The depth of the result image.</param>
        /// <returns>True if successful, false otherwise.</returns>
        [CLSCompliant(false)]
        protected internal override unsafe bool ProtectedRun(TransformParameters parameters, 
            void* sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth, 
            void* resultPixels, int resultWidth, int resultHeight, int resultDepth)
        {
            // Any other parameter type means the list was built for a different transform, so this
            // fails loudly instead of filtering with wrong settings.
            var mmdParameters = parameters.InputParameters as LoGFilterInputParameters;
            if (mmdParameters == null)
            {
                throw new ArgumentException("parameters not valid for this transform");
            }

            // Both widths are limited to 1 or more by their parameter limits, so only their order
            // needs checking here.
            int minWidthInput = mmdParameters.MinWidth.GetValue();
            int maxWidthInput = mmdParameters.MaxWidth.GetValue();

            // Equal widths are allowed and give a single scale; only a reversed range is rejected.
            if (minWidthInput > maxWidthInput)
            {
                throw new ArgumentException("min width should not be greater than max width");
            }

            // Now we got the width, we need to approximate the standard derivation of the underlying Gaussian
            // filter response.
            int minWidth = (int)Math.Max(1.0, (double)minWidthInput / 2.0); // We have at least a width of 1 pixel.
            // Half the width, rounded to nearest: an input of 11 gives 6, 10 gives 5 and 1 gives
            // 1. The min width above truncates instead, so min 11 and max 11 give 5 and 6.
            int maxWidth = (int)(((double)maxWidthInput / 2.0) + 0.5); // Round to nearest integer

            // The native filter writes into resultPixels; its return value is passed straight back
            // as this transform's success flag.
            return AdvancedProcessingLibraryManager.FilterLibrary.LoGFilter(sourcePixels, 
                sourceWidth, sourceHeight, sourceDepth,
                resultPixels, resultWidth, resultHeight, resultDepth,
                minWidth, maxWidth);
        }
        #endregion // Functions

        #region Input Parameter

        /// <summary>
        /// Represents the class object for the Laplacian of Gaussian Filter Morphology transform function parameters.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class LoGFilterInputParameters : InputParametersBase
        {
            /// <summary>
            /// The approximate of the minimum width (in pixels) expected for the objects of interest.
            /// </summary>
            public ValueParameter<int> MinWidth { get; private set; }

            /// <summary>
            /// The approximate of the maximum width (in pixels) expected for the objects of interest.
            /// </summary>
            public ValueParameter<int> MaxWidth { get; private set; }

            private const string _minWidthId = "minWidth";
            private const string _maxWidthId = "maxWidth";

            /// <summary>
            /// A simple constructor that initializes the object with the given data.
            /// </summary>
            public LoGFilterInputParameters()
            {
                // Default 10 on both widths makes the default range a single width of 5 after
                // halving.
                MinWidth = ValueParameter<int>.Create(
                    this,
                    _minWidthId,
                    UserStrings.LoGFilterMinWidthDisplayName,
                    UserStrings.FindBlobsMinWidthDescription,
                    Facets.Persistent | Facets.DefaultFlags,
                    10,
                    new FixedLimitInt(1, Int32.MaxValue));

                // Reuses the find-blobs description text for the max width, as MinWidth does for
                // its own.
                MaxWidth = ValueParameter<int>.Create(
                    this,
                    _maxWidthId,
                    UserStrings.LoGFilterMaxWidthDisplayName,
                    UserStrings.FindBlobsMaxWidthDescription,
                    Facets.Persistent | Facets.DefaultFlags,
                    10,
                    new FixedLimitInt(1, Int32.MaxValue));
            }
        }

        #endregion // Input Parameters
    }
}
