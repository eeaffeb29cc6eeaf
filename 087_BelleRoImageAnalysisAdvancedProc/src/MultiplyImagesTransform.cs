using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using System;
using System.ComponentModel.Composition;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Represents the class object for the multipy images transform function.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class MultiplyImagesTransform : ArithmeticTransformBase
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
        public MultiplyImagesTransform()
            : base("ImageArithmetic.Multiply", UserStrings.MultiplyImagesTransformName, _version)            
        {
        }

        #endregion // Constructor

        #region Functions

        /// <summary>
        ///  Creates a transform parameter.
        /// </summary>
        public override TransformParameters CreateDefaultParameterList()
        {
            // Uses the parameter set shared with the divide transform, which carries both a
            // constant and a normalize flag.
            return CreateInputParameters(new MultiplyDivideImagesInputParameters(),
                UserStrings.MultiplyImagesSourceImageName, UserStrings.MultiplyImagesSourceImage2Name, UserStrings.MultiplyImagesTransformName);
        }

        /// <summary>
        /// Runs the transform.
        /// </summary>
        /// <param name="parameters">The input parameters.</param>
        /// <param name="sourcePixelsA">The first piece of pixel data of the source image.</param>
        /// <param name="sourcePixelsB">The second piece of pixel data of the source image.</param>
        /// <param name="resultPixels">The pixel data of the desination image.</param>
        /// <returns>True if successful, false otherwise.</returns>
        [CLSCompliant(false)]
        protected override bool ProtectedRun(TransformParameters parameters, Pixels sourcePixelsA, Pixels sourcePixelsB, Pixels16 resultPixels)
        {
            // A parameter object of another type means the list was not built by this transform;
            // this reports failure rather than throwing.
            var mmdParameters = parameters.InputParameters as MultiplyDivideImagesInputParameters;
            if (mmdParameters == null)
            {
                return false;
            }

            double constantValue = mmdParameters.Constant.GetValue();
            bool normalize = mmdParameters.Normalize.GetValue();

            // The constant and the normalize flag are both passed on together with the two images.
            return PixelOperations.PerformArithmeticOperation(sourcePixelsA, sourcePixelsB, constantValue, resultPixels, 
                ImageArithmeticOperationType.MultiplyImage, normalize);
        }

        #endregion // Functions
    }
}
