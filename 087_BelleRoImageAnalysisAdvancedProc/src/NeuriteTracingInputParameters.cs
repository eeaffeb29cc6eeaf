/*
 * Declares the input parameter set for neurite tracing and builds it in the constructor. Each
 * parameter gets a key, display strings, a default and sometimes a range, and is then marked
 * persistent and tagged with an input column name. Boolean checkbox parameters control whether
 * their dependent numeric parameters can be edited, through dependency callbacks that react only
 * to Value facet changes. The constructor runs those callbacks once so the initial editable state
 * matches the defaults, and FromXml runs them again after loading. NeuriteTracingTransformBase.Run
 * reads these values, converts widths and gaps to uncalibrated distances, and passes them to the
 * native tracing call.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.NeuriteTracing;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
	/// <summary>
	/// Input parameters for the neurite tracing transform, which indicate the illumination type, algorithm type,
	/// and the features of the cell. That includes the menu items in the Cell body, Nuclear stain, Outgrowthgs features.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class NeuriteTracingInputParameters : InputParametersBase
	{
		/// <summary>
		/// Illumination type used
		/// </summary>
		public FixedEnumParameter<IlluminationType> IlluminationTypeUsed { get; private set; }
		/// <summary>
		/// Algorithm type used
		/// </summary>
		public FixedEnumParameter<AlgorithmType> AlgorithmTypeUsed { get; private set; }
		/// <summary>
		/// Cell Bodies feature, which includes minimum and maximum widths, a checkbox to enable the feature, and an eic threshold
		/// </summary>
		public FeatureDecorator CellBodiesFeature { get; private set; }
		/// <summary>
		/// Cell body roundness (between 0.0 and 1.0)
		/// </summary>
		public ValueParameter<double> CellBodyRoundness { get; private set; }
		/// <summary>
		/// Nuclear stain feature, which includes minimum and maximum widths, a checkbox to enable the feature, and an eic threshold
		/// </summary>
		public FeatureDecorator NuclearStainFeature { get; private set; }
		/// <summary>
		/// Outgrowths feature, which includes minimum and maximum widths, a checkbox to enable the feature, and an eic threshold
		/// </summary>
		public FeatureDecorator OutgrowthsFeature { get; private set; }
		/// <summary>
		/// Outgrowth Detection sensitivity
		/// </summary>
		public ValueParameter<double> OutgrowthDetectionSensitivity { get; private set; }
		/// <summary>
		/// Remove Outgrowth Not Connected with Cell parameter
		/// </summary>
		public ValueParameter<bool> RemoveOutgrowthNotConnectedWithCell { get; private set; }
		/// <summary>
		/// Is Spanning Gap Specified (either as default, or user provided)
		/// </summary>
		public ValueParameter<bool> IsSpanningGapSpecified { get; private set; }
		/// <summary>
		/// Maximum Spanning Gap
		/// </summary>
		public ValueParameter<double> MaximumSpanningGap { get; private set; }
		/// <summary>
		/// Is Sholl Analysis used
		/// </summary>
		public ValueParameter<bool> IsShollAnalysisUsed { get; private set; }
		/// <summary>
		/// Sholl Radius Increment
		/// </summary>
		public ValueParameter<double> ShollRadiusIncrement { get; private set; }
		/// <summary>
		/// Sholl Number Of Rings
		/// </summary>
		public ValueParameter<Int32> ShollNumberOfRings { get; private set; }
		/// <summary>
		/// Spine detection feature
		/// </summary>
		public FeatureDecorator SpineDetectionFeature { get; private set; }
		/// <summary>
		/// Spine roundness
		/// </summary>
		public ValueParameter<double> SpineRoundness { get; private set; }
		/// <summary>
		/// Spine Maximum Gap
		/// </summary>
		public ValueParameter<double> MaximumSpineGap { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		public NeuriteTracingInputParameters()
		{
			// The enum default is passed as an int, here Fluorescent; Run reads it back through
			// EnumValue.
			IlluminationTypeUsed = FixedEnumParameter<IlluminationType>.Create(this, "neuriteTracingIllumination", UserStrings.NeuriteOutgrowthIlluminationTypeDisplayName,
				UserStrings.NeuriteOutgrowthIlluminationTypeDescription, (int)IlluminationType.Fluorescent);
			IlluminationTypeUsed.SetIsPersistent(true);
			// Every parameter gets an "InputColumnNameAndId" entry with its own label, following
			// the same pattern as this one.
			IlluminationTypeUsed.SetExtendedData("InputColumnNameAndId", "Illumination");
			AlgorithmTypeUsed = FixedEnumParameter<AlgorithmType>.Create(this, "neuriteTracingAlgorithm", UserStrings.NeuriteTracingAlgorithmTypeDisplayName,
				UserStrings.NeuriteTracingAlgorithmTypeDescription, (int)AlgorithmType.ExtendedSet);
			AlgorithmTypeUsed.SetIsPersistent(true);
			AlgorithmTypeUsed.SetExtendedData("InputColumnNameAndId", "Algorithm");
			// Cell bodies default to widths 10 to 30 and intensity 100, and pass null and false
			// for the use-feature key and default. Nuclear stain and spine features pass a key and
			// true instead.
			CellBodiesFeature = new FeatureDecorator(this, UserStrings.NeuriteOutgrowthCellBodiesFeatureDisplayName,
				"neuriteTracingCellBodiesMinimumWidth", 10,
				"neuriteTracingCellBodiesMaximumWidth", 30,
				"neuriteTracingCellBodiesIntensity", 100, null, false);
			// Each decorator gets this call right after it is built, with its own label: "Cell
			// Body", "Nucleus", "Outgrowth" and "Spines".
			CellBodiesFeature.GenerateColumnInfoIds("Cell Body");

			// Roundness is limited to the range 0 to 1 and defaults to 0.5; Run passes it
			// unconverted as cellBodyRoundness.
			CellBodyRoundness = ValueParameter<double>.Create(this, "neuriteTracingCellBodiesRoundness", UserStrings.NeuriteTracingCellBodyRoundnessDisplayName, UserStrings.NeuriteTracingCellBodyRoundnessDescription,
				Facets.Modifiable | Facets.Visible | Facets.Scriptable, 0.5d, new FixedLimitDouble(0, 1), null);
			CellBodyRoundness.SetIsPersistent(true);
			CellBodyRoundness.SetExtendedData("InputColumnNameAndId", "Cell Body Roundness");

			// This is the first decorator with a use-feature key, so its checkbox state is
			// refreshed in _RefreshEnableState.
			NuclearStainFeature = new FeatureDecorator(this, UserStrings.NeuriteOutgrowthNuclearStainFeatureDisplayName,
				"neuriteTracingNuclearStainMinimumWidth", 5,
				"neuriteTracingNuclearStainMaximumWidth", 30,
				"neuriteTracingNuclearStainIntensity", 100,
				"neuriteTracingNuclearStainUseFeature", true);
			NuclearStainFeature.GenerateColumnInfoIds("Nucleus");

			// Outgrowth defaults are narrower than the cell body defaults: width 5 to 10 and
			// intensity 50.
			OutgrowthsFeature = new FeatureDecorator(this, UserStrings.NeuriteOutgrowthOutgrowthsFeatureDisplayName,
				"neuriteTracingOutgrowthsMinimumWidth", 5,
				"neuriteTracingOutgrowthsMaximumWidth", 10,
				"neuriteTracingOutgrowthsIntensity", 50, null, false);
			OutgrowthsFeature.GenerateColumnInfoIds("Outgrowth");

			// The sensitivity is a plain fraction from 0 to 1 and has no distance conversion in
			// Run.
			OutgrowthDetectionSensitivity = ValueParameter<double>.Create(this, "neuriteTracingOutgrowthDetectionSensitivity", UserStrings.NeuriteTracingOutgrowthDetectionSensitivityDisplayName,
				UserStrings.NeuriteTracingOutgrowthDetectionSensitivityDescription, Facets.Modifiable | Facets.Visible | Facets.Scriptable, 0.5d, new FixedLimitDouble(0, 1), null);
			OutgrowthDetectionSensitivity.SetIsPersistent(true);
			OutgrowthDetectionSensitivity.SetExtendedData("InputColumnNameAndId", "Outgrowth Detection Sensitivity");

			RemoveOutgrowthNotConnectedWithCell = ValueParameter<bool>.Create(this, "neuriteTracingRemoveOrphanOutgrowth", UserStrings.NeuriteTracingRemoveOutgrowthNotConnectedCellBodyDisplayName,
				UserStrings.NeuriteTracingRemoveOutgrowthNotConnectedCellBodyDescription, true);
			RemoveOutgrowthNotConnectedWithCell.SetIsPersistent(true);
			RemoveOutgrowthNotConnectedWithCell.SetExtendedData("InputColumnNameAndId", "Remove Orphan Outgrowths");

			// Run negates this value into useDefaultProcessConnection. With the default of true,
			// the custom gap is used and MaximumSpanningGap starts out editable.
			IsSpanningGapSpecified = ValueParameter<bool>.Create(this, "neuriteTracingConnectProcessUseDefault", UserStrings.NeuriteTracingSpecifyProcessConnectionDisplayName,
				UserStrings.NeuriteTracingSpecifyProcessConnectionDescription, true);
			IsSpanningGapSpecified.SetIsPersistent(true);
			IsSpanningGapSpecified.SetExtendedData("InputColumnNameAndId", "Use Custom Process Gap");

			// The gap must be at least 0 and has no upper bound. Run converts it to uncalibrated
			// units before sending it as processGapFillWidth; for example, 5.0 calibrated units
			// becomes whatever pixel distance the plane metadata gives.
			MaximumSpanningGap = ValueParameter<double>.Create(this, "neuriteTracingMaximumGap", UserStrings.NeuriteTracingMaximumSpanGapDisplayName,
				UserStrings.NeuriteTracingMaximumSpanGapDescription, Facets.Modifiable | Facets.Visible | Facets.Scriptable, 5.0, new FixedLimitDouble(0, Double.MaxValue), null);
			MaximumSpanningGap.SetIsPersistent(true);
			MaximumSpanningGap.SetExtendedData("InputColumnNameAndId", "Custom Process Gap");

			// The handler is called with the facet that changed on IsSpanningGapSpecified and acts
			// only on Value.
			MaximumSpanningGap.AddDependencyOn(IsSpanningGapSpecified, _HandleIsDefaultSpanningGapUsed);

			// Sholl analysis is off by default, so the constructor's initial sync makes both Sholl
			// inputs read-only.
			IsShollAnalysisUsed = ValueParameter<bool>.Create(this, "neuriteTracingShollAnalysisUseFeature", UserStrings.NeuriteTracingShollAnalysisFeatureUsedDisplayName,
				UserStrings.NeuriteTracingShollAnalysisFeatureUsedDescription, false);
			IsShollAnalysisUsed.SetIsPersistent(true);
			IsShollAnalysisUsed.SetExtendedData("InputColumnNameAndId", "Use Sholl Analysis");

			// Run turns this increment into an uncalibrated integer radius and uses it both for
			// the native call and for drawing Sholl rings.
			ShollRadiusIncrement = ValueParameter<double>.Create(this, "neuriteTracingShollRadiusIncrement", UserStrings.NeuriteTracingShollRadiusIncrementDisplayName,
				UserStrings.NeuriteTracingShollRadiusIncrementDescription, Facets.Modifiable | Facets.Visible | Facets.Scriptable, 10.0, new FixedLimitDouble(0, Double.MaxValue), null);
			ShollRadiusIncrement.SetIsPersistent(true);
			ShollRadiusIncrement.SetExtendedData("InputColumnNameAndId", "Sholl Analysis Radius Increment");

			// Only this parameter registers the Sholl dependency, but the handler also updates
			// ShollNumberOfRings, so one registration covers both.
			ShollRadiusIncrement.AddDependencyOn(IsShollAnalysisUsed, _HandleIsShollAnalysisUsedChanged);

			// The ring count is created without a limit object and defaults to 5.
			ShollNumberOfRings = ValueParameter<int>.Create(this, "neuriteTracingShollRingNumber", UserStrings.NeuriteTracingShollNumberOfRingsDisplayName,
				UserStrings.NeuriteTracingShollNumberOfRingsDescription, 5);
			ShollNumberOfRings.SetIsPersistent(true);
			ShollNumberOfRings.SetExtendedData("InputColumnNameAndId", "Sholl Analysis Number of Rings");

			// Spine defaults are the smallest of all features: width 1 to 5 and intensity 10, with
			// the feature enabled.
			SpineDetectionFeature = new FeatureDecorator(this, UserStrings.NeuriteTracingSpineFeatureDisplayName,
				"neuriteTracingSpineMinWidth", 1,
				"neuriteTracingSpineMaxWidth", 5,
				"neuriteTracingSpineIntensity", 10,
				"neuriteTracingSpineUseFeature", true);
			SpineDetectionFeature.GenerateColumnInfoIds("Spines");

			// Like the spanning gap, this distance has no upper bound and is converted to
			// uncalibrated units in Run as spineApproxMaxGap.
			MaximumSpineGap = ValueParameter<double>.Create(this, "neuriteTracingSpineMaximumDistanceFromDendrite",
				UserStrings.NeuriteTracingMaxSpineGapDisplayName, UserStrings.NeuriteTracingMaxSpineGapDescription,
				Facets.Modifiable | Facets.Visible | Facets.Scriptable, 5.0, new FixedLimitDouble(0, Double.MaxValue), null);
			MaximumSpineGap.SetIsPersistent(true);
			MaximumSpineGap.SetExtendedData("InputColumnNameAndId", "Maximum Spine Gap");

			SpineRoundness = ValueParameter<double>.Create(this, "neuriteTracingSpineRoundness", UserStrings.NeuriteTracingSpineRoundnessDisplayName, UserStrings.NeuriteTracingSpineRoundnessDescription,
				Facets.Modifiable | Facets.Visible | Facets.Scriptable, 0.5d, new FixedLimitDouble(0, 1), null);
			SpineRoundness.SetIsPersistent(true);
			SpineRoundness.SetExtendedData("InputColumnNameAndId", "Spines Roundness");
			// The dependency is attached to the decorator's UseFeature child, not to the
			// decorator, because that child holds the checkbox value.
			SpineRoundness.AddDependencyOn(SpineDetectionFeature.UseFeature, _HandleSpineFeatureUseChanged);
			// These three calls come last because every parameter they touch must already be
			// assigned; they set the editable state from the default checkbox values.
			_HandleIsDefaultSpanningGapUsed(Facets.Value);
			_HandleIsShollAnalysisUsedChanged(Facets.Value);
			_HandleSpineFeatureUseChanged(Facets.Value);
		}

		/// <summary>
		/// This handler has no null check; it runs only after SpineDetectionFeature,
		/// MaximumSpineGap and SpineRoundness all exist.
		/// </summary>
		private void _HandleSpineFeatureUseChanged(Facets facet)
		{
			if (facet == Facets.Value)
			{
				// Both spine inputs follow the spine checkbox: when it is unchecked, the gap and
				// roundness become read-only, but they keep their values.
				MaximumSpineGap.SetIsModifiable(SpineDetectionFeature.UseFeature.GetValue());
				SpineRoundness.SetIsModifiable(SpineDetectionFeature.UseFeature.GetValue());
			}
		}

		private void _HandleIsShollAnalysisUsedChanged(Facets facet)
		{
			// Facets other than Value, such as modifiability changes, are ignored. The null check
			// covers a call made before the checkbox parameter is assigned.
			if (facet == Facets.Value && IsShollAnalysisUsed != null)
			{
				// The Sholl checkbox value is read once for each dependent parameter, so both
				// always end up in the same state.
				ShollNumberOfRings.SetIsModifiable(IsShollAnalysisUsed.GetValue());
				ShollRadiusIncrement.SetIsModifiable(IsShollAnalysisUsed.GetValue());
			}
		}

		private void _HandleIsDefaultSpanningGapUsed(Facets facet)
		{
			if (facet == Facets.Value && IsSpanningGapSpecified != null)
			{
				// A true value means a custom gap is specified, so the gap field is editable only
				// then.
				MaximumSpanningGap.SetIsModifiable(IsSpanningGapSpecified.GetValue());
			}
		}

		/// <summary>
		/// Deserialize the XML element, restoring parameters and enabled state 
		/// </summary>
		/// <param name="xmlElement"></param>
		public override void FromXml(System.Xml.Linq.XElement xmlElement)
		{
			// The base call restores the stored parameter values, but the editable states would
			// still reflect the constructor defaults.
			base.FromXml(xmlElement);
			// Recomputing the editable state after loading makes it match the loaded checkbox
			// values.
			_RefreshEnableState();
		}

		/// <summary>
		/// Enables or disables parameters based on their associated checkbox controls
		/// </summary>
		private void _RefreshEnableState()
		{
			// These are the same three handlers the constructor calls, forced with Facets.Value so
			// that each one takes effect.
			_HandleIsDefaultSpanningGapUsed(Facets.Value);
			_HandleIsShollAnalysisUsedChanged(Facets.Value);
			_HandleSpineFeatureUseChanged(Facets.Value);
			// Only the nuclear stain and spine decorators were built with a use-feature key, so
			// only those two are refreshed.
			NuclearStainFeature.RefreshEnableState();
			SpineDetectionFeature.RefreshEnableState();
			
		}
	}
}
