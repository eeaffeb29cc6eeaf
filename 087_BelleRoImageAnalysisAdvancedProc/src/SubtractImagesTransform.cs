using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using System;
using System.ComponentModel.Composition;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Represents the class object for the subtract images transform function.
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SubtractImagesTransform : ArithmeticTransformBase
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
        public SubtractImagesTransform()
            : base("ImageArithmetic.Subtract", UserStrings.SubtractImagesTransformName, _version)
        {
        }

        #endregion // Constructor

        #region Functions

        /// <summary>
        /// Creates a transform parameter.
        /// </summary>
        public override TransformParameters CreateDefaultParameterList()
        {
            // Uses the parameter set shared with the add transform, which carries the constant
            // read below.
            return CreateInputParameters(new AddSubtractImagesInputParameters(),
                UserStrings.SubtractImagesSourceImageName, UserStrings.SubtractImagesSourceImage2Name, UserStrings.SubtractImagesTransformName);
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
            var mmdParameters = parameters.InputParameters as AddSubtractImagesInputParameters;
            if (mmdParameters == null)
            {
                return false;
            }

            double constantValue = mmdParameters.Constant.GetValue();

            // A is subtracted by B, so swapping the two sources changes the result.
            return PixelOperations.PerformArithmeticOperation(sourcePixelsA, sourcePixelsB, constantValue, resultPixels, 
                ImageArithmeticOperationType.SubtractImage, false);
        }

        #endregion // Functions
    }
}
