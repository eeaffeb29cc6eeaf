using System;
using System.ComponentModel.Composition;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Represents the class object for the minimum images transform function.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class MinimumImagesTransform : ArithmeticTransformBase
    {
        /// <summary>
        /// Version number passed to the base class with the id, so it identifies this parameter
        /// layout alongside the transform id.
        /// </summary>
        private const int _version = 1;

        #region Constructor

        /// <summary>
        /// A simple constructor that initiates this object.
        /// </summary>
        public MinimumImagesTransform()
            : base("ImageArithmetic.Minimum", UserStrings.MinimumImagesTransformName, _version)
        {
        }

        #endregion // Constructor

        #region Functions

        /// <summary>
        ///  Creates a transform parameter.
        /// </summary>
        public override TransformParameters CreateDefaultParameterList()
        {
            // Minimum takes no user parameters, so only the two source image names and the result
            // name are set up.
            return CreateInputParameters(new NoInputParameters(),
                UserStrings.MinimumImagesSourceImageName, UserStrings.MinimumImagesSourceImage2Name, UserStrings.MinimumImagesTransformName);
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
            var mmdParameters = parameters.InputParameters as NoInputParameters;
            if (mmdParameters == null)
            {
                return false;
            }

            // The constant is 0 because a per-pixel minimum of two images uses no constant.
            return PixelOperations.PerformArithmeticOperation(sourcePixelsA, sourcePixelsB, 0, resultPixels, ImageArithmeticOperationType.MinImage, false);
        }

        #endregion // Functions
    }
}
