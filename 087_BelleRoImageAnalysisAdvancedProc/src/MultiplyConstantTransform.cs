using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using System;
using System.ComponentModel.Composition;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Represents the class object for the multipy constnat transform function.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class MultiplyConstantTransform : ArithmeticTransformBase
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
        public MultiplyConstantTransform()
            : base("ImageArithmetic.MultiplyConstant", UserStrings.MultiplyConstantTransformName, _version)            
        {
        }

        #endregion // Constructor

        #region Functions

        /// <summary>
        ///  Creates a transform parameter.
        /// </summary>
        public override TransformParameters CreateDefaultParameterList()
        {
            // Only one source image is used, so the second source name is left empty.
            return CreateInputParameters(new ConstantOperationsInputParameters(),
                TransformBase.DefaultSourceImageName, String.Empty, UserStrings.MultiplyConstantTransformName);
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
            var mmdParameters = parameters.InputParameters as ConstantOperationsInputParameters;
            if (mmdParameters == null)
            {
                return false;
            }

            double constantValue = mmdParameters.Constant.GetValue();            
            // No second image is passed; the result is each pixel of the source times the
            // constant, written as 16-bit.
            return PixelOperations.PerformArithmeticOperation(sourcePixelsA, null, constantValue, resultPixels, 
                ImageArithmeticOperationType.MultiplyConstant, false);
        }

        #endregion // Functions
    }
}
