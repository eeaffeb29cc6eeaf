/*
 * Declares the inputs of the cell health analysis: an all-nuclei feature, apoptotic and dead
 * stained features, and the root algorithm choice. The constructor registers each one with this
 * parameter set. Every feature gets string ids, a default minimum width of 5, a maximum width of
 * 30, an intensity of 100 and a column id label.
 */
using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class CellHealthInputParameters : InputParametersBase
    {
        public FixedEnumParameter<RootAlgorithm> RootAlgorithmType { get; private set; }

        public FeatureDecorator AllNucleiFeature { get; private set; }

        public StainedFeatureDecorator ApoptoticFeature { get; private set; }

        public StainedFeatureDecorator DeadFeature { get; private set; }

        public CellHealthInputParameters()
        {
            // The all-nuclei feature is a plain FeatureDecorator with no stained-area id, which
            // matches CellHealthTransformBase fixing its stained area to Nucleus.
            AllNucleiFeature = new FeatureDecorator(this, UserStrings.CellHealthAllNucleiDisplayName, "cellCellHealthAllNucleiMinimumWidth", 5, "cellCellHealthAllNucleiMaximumWidth", 30, "cellCellHealthAllNucleiIntensity", 100, null, true);
            AllNucleiFeature.GenerateColumnInfoIds("All Nuclei");

            ApoptoticFeature = new StainedFeatureDecorator(this, UserStrings.CellHealthApoptoticDisplayName, "cellCellHealthApoptoticMinimumWidth", 5, "cellCellHealthApoptoticMaximumWidth", 30, "cellCellHealthApoptoticIntensity", 100, "cellCellHealthApoptoticStainedArea", null);
            ApoptoticFeature.GenerateColumnInfoIds("Apoptotic");

            DeadFeature = new StainedFeatureDecorator(this, UserStrings.CellHealthDeadDisplayName, "cellCellHealthDeadMinimumWidth", 5, "cellCellHealthDeadMaximumWidth", 30, "cellCellHealthDeadIntensity", 100, "cellHealthDeadStainedArea", null);
            DeadFeature.GenerateColumnInfoIds("Dead");

            // Defaults to MinimizedAverageDistanceSquared, is marked persistent and is tagged with
            // the Algorithm column label.
            RootAlgorithmType = FixedEnumParameter<RootAlgorithm>.Create(this, "RootAlgorithmType", UserStrings.RootAlgorithmDisplayName, UserStrings.RootAlgorithmDescription, (int)RootAlgorithm.MinimizedAverageDistanceSquared);
            RootAlgorithmType.SetIsPersistent(true);
            RootAlgorithmType.SetExtendedData("InputColumnNameAndId", "Algorithm");
        }
    }
}
