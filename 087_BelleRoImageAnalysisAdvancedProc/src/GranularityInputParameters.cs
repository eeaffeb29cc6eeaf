/*
 * Declares the settings a granularity run reads: a root algorithm choice and two feature groups,
 * one for granules and one for nuclei, each with its own width range and intensity defaults. The
 * constructor registers every parameter against this instance, and GranularityTransformBase later
 * validates both groups and reads their values in Run.
 */
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Granularity;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Image.Arithmetic;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class GranularityInputParameters : InputParametersBase
    {
        public FixedEnumParameter<RootAlgorithm> RootAlgorithmType { get; private set; }
        public FeatureDecorator GranulesFeature { get; private set; }
        public FeatureDecorator NuclearFeature { get; private set; }

        public GranularityInputParameters()
        {
            // Granule defaults span widths 1.0 to 6.0 with intensity 1000, against 5.0 to 30.0 and
            // 100 for nuclei below; Run rejects either group if its Validate fails.
            GranulesFeature = new FeatureDecorator(this, UserStrings.GranularityGranulesDisplayName, "granularityGranulesMinimumWidth", 1.0, "granularityGranulesMaximumWidth", 6.0, "granularityGranulesIntensity", 1000, null, false);
            GranulesFeature.GenerateColumnInfoIds("Granule");

            NuclearFeature = new FeatureDecorator(this, UserStrings.GranularityNuclearDisplayName, "granularityNuclearMinimumWidth", 5.0, "granularityNuclearMaximumWidth", 30.0, "granularityNuclearIntensity", 100, null, true);            
            NuclearFeature.GenerateColumnInfoIds("Nucleus");

            // The root algorithm defaults to Squared and is persisted; the extended data gives it
            // the input column label Algorithm.
            RootAlgorithmType = FixedEnumParameter<RootAlgorithm>.Create(this, "RootAlgorithmType", UserStrings.RootAlgorithmDisplayName, UserStrings.RootAlgorithmDescription, (int)RootAlgorithm.Squared);
            RootAlgorithmType.SetIsPersistent(true);
            RootAlgorithmType.SetExtendedData("InputColumnNameAndId", "Algorithm");
        }
    }
}
