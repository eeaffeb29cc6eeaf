/*
 * Holds the user-editable settings for nuclei counting. These are one feature decorator, with
 * width and intensity defaults, and a persistent choice of root algorithm, which
 * CountNucleiTransformBase.Run reads.
 */
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class CountNucleiInputParameters : InputParametersBase
    {
        public CountNucleiInputParameters()
        {
            // The defaults are an approximate width of 5 to 30 and a minimum nucleus intensity of
            // 100.
            Parameters = new FeatureDecorator(this, UserStrings.CountNucleiParametersDisplayName,
                                             "ApproxMinWidth", 5,
                                             "ApproxMaxWidth", 30,
                                             "MinNucleusIntensity", 100,
                                             null,
                                             true);

            // Passes null where the fiber tracing parameters pass "Fibers".
            Parameters.GenerateColumnInfoIds(null);

            // The last argument is 0, the same value the fiber tracing enum parameters use, apart
            // from their intersection setting.
            RootAlgorithmType = FixedEnumParameter<RootAlgorithm>.Create(this, "RootAlgorithmType",
                                                                         UserStrings.RootAlgorithmDisplayName,
                                                                         UserStrings.RootAlgorithmDescription,
                                                                         0);
            RootAlgorithmType.SetIsPersistent(true);
            RootAlgorithmType.SetExtendedData("InputColumnNameAndId", "Algorithm");
        }

        public FixedEnumParameter<RootAlgorithm> RootAlgorithmType { get; private set;}

        public FeatureDecorator Parameters { get; private set;}
    }
}
