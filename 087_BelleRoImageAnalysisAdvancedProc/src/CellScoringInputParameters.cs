/*
 * Declares the inputs of the cell scoring analysis: a nuclei feature, a stained marker feature and
 * the root algorithm choice, each registered with this parameter set in the constructor.
 */
using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class CellScoringInputParameters : InputParametersBase
    {
        public FixedEnumParameter<RootAlgorithm> RootAlgorithmType { get; private set; }

        public FeatureDecorator NucleiFeature { get; private set; }

        public StainedFeatureDecorator MarkerFeature { get; private set; }

        public CellScoringInputParameters()
        {
            // Both features default to a minimum width of 5, a maximum of 30 and an intensity of
            // 100; the nuclei feature has no stained-area id, while the marker feature uses
            // MarkerStainedArea.
            NucleiFeature = new FeatureDecorator(this, UserStrings.CellScoringNucleiDisplayName, "cellScoringNucleiMinimumWidth", 5, "cellScoringNucleiMaximumWidth", 30, "cellScoringNucleiIntensity", 100, null, true);
            NucleiFeature.GenerateColumnInfoIds("All Nuclei");

            MarkerFeature = new StainedFeatureDecorator(this, UserStrings.CellScoringMarkerDisplayName, "cellScoringMarkerMinimumWidth", 5, "cellScoringMarkerMaximumWidth", 30, "cellScoringMarkerIntensity", 100, "MarkerStainedArea", null);
            MarkerFeature.GenerateColumnInfoIds("Positive Marker");

            // Uses the same default, persistence and Algorithm column label as the cell health
            // root algorithm setting.
            RootAlgorithmType = FixedEnumParameter<RootAlgorithm>.Create(this, "RootAlgorithmType", UserStrings.RootAlgorithmDisplayName, UserStrings.RootAlgorithmDescription, (int)RootAlgorithm.MinimizedAverageDistanceSquared);
            RootAlgorithmType.SetIsPersistent(true);
            RootAlgorithmType.SetExtendedData("InputColumnNameAndId", "Algorithm");
        }
    }
}
