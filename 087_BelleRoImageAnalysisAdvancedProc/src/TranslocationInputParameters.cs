/*
 * Defines the input parameters shared by the translocation transforms. These are the root
 * algorithm choice, a compartments feature giving approximate width and minimum intensity, a UI
 * label, and a positive classification coefficient. TranslocationTransformBase.Run reads all of
 * these apart from the label, and TranslocationEnhancedInputParameters builds on them.
 */
using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
	/// <summary>
	/// Input parameters for the trans-location transform base class.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class TranslocationInputParameters : InputParametersBase
	{
		#region Properties & Fields

		/// <summary>
		/// Handed straight to the native routine as rootAlgorithm by both translocation transforms.
		/// </summary>
		public FixedEnumParameter<RootAlgorithm> RootAlgorithmType { get; private set; }

		public FeatureDecorator CompartmentsFeature { get; private set; }

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode",
			Justification = "Used in UI"
			)]
		public string TranslocationProbeLabelName
		{
			get { return UserStrings.TranslocationProbeLabelDisplayName; }
		}

		public ValueParameter<double> TranslocationClassifyPositiveCoefficient { get; private set; }

		#endregion

		#region Construction & Initialization

		/// <summary>
		/// Initializes a new instance of the TranslocationInputParameters class.
		/// </summary>
		public TranslocationInputParameters()
		{
			RootAlgorithmType = FixedEnumParameter<RootAlgorithm>.Create(this, "RootAlgorithmType",
			   UserStrings.RootAlgorithmDisplayName,
				UserStrings.RootAlgorithmDescription,
				(int)RootAlgorithm.MultilevelThreshold);
			RootAlgorithmType.SetIsPersistent(true);
			RootAlgorithmType.SetExtendedData("InputColumnNameAndId", "Algorithm");

			// The keys and defaults are a maximum width of 10.0 and an intensity of 100. Run reads
			// them back through ApproximateMaximumWidthInPixels and Intensity after Validate
			// succeeds.
			CompartmentsFeature = new FeatureDecorator(this,
															UserStrings.TranslocationCompartmentsFeatureDisplayName,
															"NotUsed1",
															double.NaN,
															"translocationCompartmentsMaximumWidth", 10.0,
															"translocationCompartmentsIntensity", 100, null, false);
			CompartmentsFeature.GenerateColumnInfoIds("Compartment");

			// The default of 0.6 becomes probeClassifyValue in the plain transform, where it is
			// compared with GreaterThanOrEqual under the Constant method.
			TranslocationClassifyPositiveCoefficient = ValueParameter<double>.Create(this, "translocationProbeClassifyConstant",
				UserStrings.TranslocationClassifyCoefficientDisplayName,
				UserStrings.TranslocationClassifyCoefficientDescription,
				0.6);
			TranslocationClassifyPositiveCoefficient.SetIsPersistent(true);
			TranslocationClassifyPositiveCoefficient.SetExtendedData("InputColumnNameAndId", "Cutoff for Positive Classification");
		}

		#endregion
	}

}
