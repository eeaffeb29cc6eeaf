/*
 * Wraps the generic transform parameter set with typed accessors for machine-learning transforms.
 * The two properties recast the base class's InputImageNames and InputParameters to
 * Pellalin-specific types, and return null instead of throwing when the stored object is of
 * another type. The constructor adds no state and forwards every argument unchanged to
 * TransformParameters, so the accessors only ever see what the caller supplied.
 */
using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.AdvancedProcessing;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.Core;
using BelleRo.ImageAnalysis.Transforms;
using BelleRo.Primitives.MachineLearning;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace Pellalin.Transforms
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MachineLearningTransformParameters : TransformParameters
    {
        public PellalinInputImageNames PellalinInputImageNames
        {
            get
            {
                // Yields null when the base input image names are not a PellalinInputImageNames.
                return InputImageNames as PellalinInputImageNames;
            }
        }

        public MachineLearningTransformInputParameters MachineLearningTransformInputParameters
        {
            get
            {
                // Same as-cast pattern: the result is null if the base InputParameters holds some
                // other input-parameter type, so callers must check before use.
                return InputParameters as MachineLearningTransformInputParameters;
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can construct it, and arguments reach the base
        /// in the order they are received.
        /// </summary>
        internal MachineLearningTransformParameters(string displayName,
            string transformId,
            int version,
            MachineLearningTransformInputParameters inputParameters,
            PellalinInputImageNames inputImageNames,
            InputMaskNames inputMaskNames,
            OutputImageNames outputImageNames,
            OutputMaskNames outputMaskNames)
            : base(displayName, transformId, version, inputParameters, inputImageNames, inputMaskNames, outputImageNames, outputMaskNames)
        {
        }
    }   
}
