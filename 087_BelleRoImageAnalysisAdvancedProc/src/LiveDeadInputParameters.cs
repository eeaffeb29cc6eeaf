/*
 * Declares the settings a live/dead run reads: one root algorithm choice plus, for each of two
 * channels, a stained feature group, a stained cell type and a flag for splitting touching
 * objects. The constructor registers every parameter against this instance, marks the enum and
 * flag parameters persistent and tags each with an input column label. LiveDeadTransformBase later
 * validates both feature groups and reads every value.
 */
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.LiveDead;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class LiveDeadInputParameters : InputParametersBase
    {
        public FixedEnumParameter<RootAlgorithm> RootAlgorithmType { get; private set; }

        public StainedFeatureDecorator Channel1Feature { get; private set; }
        public FixedEnumParameter<StainedCellType> Channel1StainedCellType { get; private set; }
        public ValueParameter<bool> Channel1SplitTouchingObjects { get; private set; }

        public StainedFeatureDecorator Channel2Feature { get; private set; }
        public FixedEnumParameter<StainedCellType> Channel2StainedCellType { get; private set; }
        public ValueParameter<bool> Channel2SplitTouchingObjects { get; private set; }
        
        public LiveDeadInputParameters()
        {
            // The root algorithm defaults to Squared, the same default as in the granularity
            // settings.
            RootAlgorithmType = FixedEnumParameter<RootAlgorithm>.Create(this, "RootAlgorithmType", UserStrings.RootAlgorithmDisplayName, UserStrings.RootAlgorithmDescription, (int)RootAlgorithm.Squared);
            RootAlgorithmType.SetIsPersistent(true);
            RootAlgorithmType.SetExtendedData("InputColumnNameAndId", "Algorithm");

            // Channel 1 defaults to widths 5.0 to 30.0 and intensity 100, with its own stained
            // area key; GenerateColumnInfoIds labels its columns Channel 1.
            Channel1Feature = new StainedFeatureDecorator(this, UserStrings.LiveDeadChannel1ParametersDisplayName, "liveDeadChannel1MinimumWidth", 5.0, "liveDeadChannel1MaximumWidth", 30.0, "liveDeadChannel1Intensity", 100, "liveDeadChannel1StainedArea", null);
            Channel1Feature.GenerateColumnInfoIds("Channel 1");

            // Each channel defaults to Live, so both channels start as the same cell type until
            // one is changed.
            Channel1StainedCellType = FixedEnumParameter<StainedCellType>.Create(this, "liveDeadChannel1StainedCellType", UserStrings.LiveDeadStainedCellTypeDisplayName, UserStrings.LiveDeadStainedCellTypeDescription, (int)StainedCellType.Live);
            Channel1StainedCellType.SetIsPersistent(true);
            Channel1StainedCellType.SetExtendedData("InputColumnNameAndId", "Channel 1 Cell Type");

            // Splitting touching objects is off by default; Run passes this channel's value to the
            // primitive unchanged.
            Channel1SplitTouchingObjects = ValueParameter<bool>.Create(this, "liveDeadChannel1SplitObjects", UserStrings.LiveDeadSplitTouchingCellsDisplayName, UserStrings.LiveDeadSplitTouchingCellsDescription, false);
            Channel1SplitTouchingObjects.SetIsPersistent(true);
            Channel1SplitTouchingObjects.SetExtendedData("InputColumnNameAndId", "Channel 1 Split Touching Objects");

            // Channel 2 repeats channel 1's defaults; only the key strings and labels differ.
            Channel2Feature = new StainedFeatureDecorator(this, UserStrings.LiveDeadChannel2ParametersDisplayName, "liveDeadChannel2MinimumWidth", 5.0, "liveDeadChannel2MaximumWidth", 30.0, "liveDeadChannel2Intensity", 100, "liveDeadChannel2StainedArea", null);
            Channel2Feature.GenerateColumnInfoIds("Channel 2");

            Channel2StainedCellType = FixedEnumParameter<StainedCellType>.Create(this, "liveDeadChannel2StainedCellType", UserStrings.LiveDeadStainedCellTypeDisplayName, UserStrings.LiveDeadStainedCellTypeDescription, (int)StainedCellType.Live);
            Channel2StainedCellType.SetIsPersistent(true);
            Channel2StainedCellType.SetExtendedData("InputColumnNameAndId", "Channel 2 Cell Type");

            // These keys differ from channel 1's only by the channel number, which keeps the two
            // flags as separate parameters.
            Channel2SplitTouchingObjects = ValueParameter<bool>.Create(this, "liveDeadChannel2SplitObjects", UserStrings.LiveDeadSplitTouchingCellsDisplayName, UserStrings.LiveDeadSplitTouchingCellsDescription, false);
            Channel2SplitTouchingObjects.SetIsPersistent(true);
            Channel2SplitTouchingObjects.SetExtendedData("InputColumnNameAndId", "Channel 2 Split Touching Objects");
        }
    }
}
