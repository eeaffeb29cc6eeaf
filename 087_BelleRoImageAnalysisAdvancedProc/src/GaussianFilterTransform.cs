/*
 * Blurs an image with a 2-D Gaussian by forwarding raw pixel buffers to the filter library.
 * MorphologyTransformBase hands ProtectedRun the source and result buffers with their sizes and
 * depths. This class only reads sigma from its private parameter type and passes everything
 * through, returning the library's result.
 */
using System;
using System.ComponentModel.Composition;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>Filters the image using a 2-dimensional Gaussian filter, sigma determines kernel size.</summary>
    /// <example><code source="..\Documentation\TransformBaseCode.cs" region="ExportDocumentedCustomType"/>
    /// <code source="..\Source\UnitTests\BelleRo.ImageAnalysis.AdvancedProcessing\GaussianFilterTransformTests.cs" region="DescriptionExample"/>
    /// </example>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class GaussianFilterTransform : MorphologyTransformBase
    {
        /// <summary>Initializes a new instance of the GaussianFilterTransform class. Default constructor.</summary>
        public GaussianFilterTransform()
            : base("AdvancedProcessing.GaussianFilter", UserStrings.GaussianFilterTransformName, 1)
        {
        }

        /// <summary>Create a set of default parameters.</summary>
        /// <returns>default parameters for transform.</returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // The private GaussianFilterInputParameters type is what ProtectedRun later checks
            // for.
            var result = CreateInputParameters(new GaussianFilterInputParameters(), UserStrings.GaussianFilterTransformName);
            return result;
        }

        /// <summary>
        /// The buffers are untyped pointers, so width, height and depth for source and result are
        /// passed separately to the library, which interprets them.
        /// </summary>
        [CLSCompliant(false)]
        protected internal override unsafe bool ProtectedRun(
            TransformParameters parameters,
            void* sourcePixels,
            int sourceWidth,
            int sourceHeight,
            int sourceDepth,
            void* resultPixels,
            int resultWidth,
            int resultHeight,
            int resultDepth)
        {
            // A parameter list of another type throws ArgumentException rather than returning
            // false.
            var inputParameters = parameters.InputParameters as GaussianFilterInputParameters;
            if (inputParameters == null)
            {
                throw new ArgumentException("parameters not valid for this transform");
            }

            // Sigma is an integer, at least 1 and 10 by default, and is read again on each run.
            var sigma = inputParameters.Sigma.GetValue();
            return AdvancedProcessingLibraryManager.FilterLibrary.GaussianFilter(
                sourcePixels,sourceWidth,sourceHeight,sourceDepth,
                resultPixels,resultWidth,resultHeight,resultDepth,sigma);
        }

        /// <summary>
        /// Holds the single sigma parameter; because it is private, only this class's
        /// CreateDefaultParameterList can create it.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
#pragma warning disable SA1015 // Closing generic brackets must be spaced correctly
        private class GaussianFilterInputParameters : InputParametersBase
        {
            /// <summary>User defined unique identifier for the parameter.</summary>
            private const string _sigmaId = "sigma";

            /// <summary>Gets user defined parameter value.</summary>
            public ValueParameter<int> Sigma { get; private set; }

            /// <summary>Initializes a new instance of the GaussianFilterInputParameters class.</summary>
            public GaussianFilterInputParameters()
            {
                // The default is 10 with a fixed lower limit of 1, so a sigma of zero or below is
                // outside the allowed range.
                Sigma = ValueParameter<int>.Create(
                    this,
                    _sigmaId,
                    UserStrings.SigmaDisplayName,
                    UserStrings.SigmaDescription,
                    Facets.DefaultFlags,
                    10,
                    new FixedLimitInt(1, int.MaxValue),
                    null);
            }
        }

#pragma warning restore SA1015 // Closing generic brackets must be spaced correctly
    }
}
