/*
 * Declares the user-set inputs of the mitotic index transform: an all-nuclei feature with width
 * and intensity limits, a mitotic intensity threshold and a choice of root-finding algorithm. Each
 * parameter is registered on this object with a key name, and most are marked persistent.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing {
	using System;
	using System.Diagnostics.CodeAnalysis;
	using MMPrims = BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
	using BelleRo.ImageAnalysis.Core;
	using BelleRo.Utilities.Parameters;
	using BelleRo.Utilities.Transforms;

	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class MitoticIndexInputParameters : InputParametersBase {
		public FeatureDecorator AllNucleiFeature { get; private set; }
		public ValueParameter<Int32> MitoticIntensity { get; private set; }
		public FixedEnumParameter<MMPrims.RootAlgorithm> RootAlgorithmType { get; private set; }

		/// <summary>
		/// Exposes only a localized label; nothing here stores a value for it.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")] 
		public String MitoticStainingDisplayName {
			get {
				return UserStrings.MitoticIndexMitoticStainingDisplayName;
			}
		}

		public MitoticIndexInputParameters() {
			// The defaults are a minimum width of 5.0, a maximum width of 30.0 and an intensity of
			// 100, each stored under its key name.
			AllNucleiFeature = new FeatureDecorator(this,
				UserStrings.MitoticIndexAllNucleiDisplayName,
				"mitoticIndexAllNucleiMinimumWidth", 5.0,
				"mitoticIndexAllNucleiMaximumWidth", 30.0,
				"mitoticIndexAllNucleiIntensity", 100,
				null, true);
			AllNucleiFeature.GenerateColumnInfoIds("All Nuclei");

			// The default is 0. Its persistence flag and column name are set right after creation,
			// before the parameter is used.
			MitoticIntensity = ValueParameter<Int32>.Create(this, "mitoticIndexIntensity",
				UserStrings.MitoticIndexIntensityDisplayName,
				UserStrings.MitoticIndexIntensityDescription,
				0);
			MitoticIntensity.SetIsPersistent(true);
			MitoticIntensity.SetExtendedData("InputColumnNameAndId", "Mitotic Intensity");

			// The default is passed as the integer value of RootFindingBasedOnProminence. Run
			// reads it back as the enum through EnumValue.
			RootAlgorithmType = FixedEnumParameter<MMPrims.RootAlgorithm>.Create(this, "RootAlgorithmType",
				UserStrings.RootAlgorithmDisplayName,
				UserStrings.RootAlgorithmDescription,
				(int)MMPrims.RootAlgorithm.RootFindingBasedOnProminence);
			RootAlgorithmType.SetIsPersistent(true);
			RootAlgorithmType.SetExtendedData("InputColumnNameAndId", "Algorithm");
		}
	}
}
