/*
 * Extends the translocation input parameters with user-settable values that the plain
 * translocation transform fixes in code. These cover probe background and classification,
 * compartment intensity and area limits, automatic separation, and region distances. Every
 * parameter is registered with this list at construction, marked persistent, and tagged with one
 * or more InputColumnNameAndId headings. TranslocationEnhancedTransformBase.Run reads these
 * values, converting areas and distances from calibrated to pixel units before passing them to the
 * native routine.
 */
using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
	/// <summary>
	/// The input parameters for the tranlocation enhanced transform.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class TranslocationEnhancedInputParameters : TranslocationInputParameters
	{
		#region Properties

		/// <summary>
		/// Chooses how the probe background is found. The default, Trinucleotide, is the method the
		/// plain transform always uses.
		/// </summary>
		public FixedEnumParameter<Translocation.BackgroundMethod> ProbeBackgroundMethod { get; private set; }

		/// <summary>
		/// Background gray level, passed on as probeBackgroundValue; it defaults to 0 and is
		/// limited to 0 through 64000.
		/// </summary>
		public ValueParameter<double> ProbeGrayLevel { get; private set; }

		/// <summary>
		/// Defaults to BackgroundRatio with relation GreaterThan, whereas the plain transform fixes
		/// Constant with GreaterThanOrEqual.
		/// </summary>
		public FixedEnumParameter<Translocation.ClassifyMethod> ProbeClassifyMethod { get; private set; }

		public FixedEnumParameter<Translocation.ClassifyRelation> ProbeClassifyRelation { get; private set; }

		/// <summary>
		/// Classification threshold from 0 to 1, default 0.7. The enhanced Run uses this value
		/// instead of the inherited TranslocationClassifyPositiveCoefficient.
		/// </summary>
		public ValueParameter<double> ProbeClassifyConstant { get; private set; }

		/// <summary>
		/// Upper intensity limit for compartments. Its default, 0xffff (65535), is the value the
		/// plain transform hard-codes.
		/// </summary>
		public ValueParameter<int> CompartmentsMaximumIntensity { get; private set; }

		/// <summary>
		/// Area bounds in calibrated units, converted to pixel areas in Run; the defaults are 0 and
		/// 10000000.
		/// </summary>
		public ValueParameter<int> CompartmentsMinimumArea { get; private set; }

		public ValueParameter<int> CompartmentsMaximumArea { get; private set; }

		public ValueParameter<bool> CompartmentsAutoSeparate { get; private set; }

		/// <summary>
		/// Region sizes in calibrated distance units, converted with the distance conversion in
		/// Run. The defaults of 1, 1 and 3 match the plain transform's fixed inner and outer
		/// distances and its minimum outer width.
		/// </summary>
		public ValueParameter<int> RegionInnerDistance { get; private set; }

		public ValueParameter<int> RegionOuterDistance { get; private set; }

		public ValueParameter<int> RegionOuterWidth { get; private set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the TranslocationEnhancedInputParameters class
		/// Adds all the input parameters to the parameter list.
		/// </summary>
		public TranslocationEnhancedInputParameters()
		{
			// Each Create call passes this list as owner, then a storage key, display name,
			// description, default and, where given, a minimum and maximum. The persistence flag
			// and column heading are set right after each one.
			ProbeBackgroundMethod = FixedEnumParameter<Translocation.BackgroundMethod>.Create(this, "translocationProbeBackgroundMethod",
				UserStrings.TranslocationProbeBackgroundMethodDisplayName,
				UserStrings.TranslocationProbeBackgroundMethodDescription,
				(int)Translocation.BackgroundMethod.Trinucleotide);
			ProbeBackgroundMethod.SetIsPersistent(true);
			ProbeBackgroundMethod.SetExtendedData("InputColumnNameAndId", "Background Method");
			ProbeGrayLevel = ValueParameter<double>.Create(this, "translocationProbeGrayLevel",
				UserStrings.TranslocationProbeGrayLevelDisplayName,
				UserStrings.TranslocationProbeGrayLevelDescription, 0, 0, 64000);
			ProbeGrayLevel.SetIsPersistent(true);
			ProbeGrayLevel.SetExtendedData("InputColumnNameAndId", "Gray Level for Background");
			ProbeClassifyMethod = FixedEnumParameter<Translocation.ClassifyMethod>.Create(this, "translocationProbeClassifyMethod",
				UserStrings.TranslocationClassifyMethodDisplayName,
				UserStrings.TranslocationClassifyMethodDescription,
				(int)Translocation.ClassifyMethod.BackgroundRatio);
			ProbeClassifyMethod.SetIsPersistent(true);
			ProbeClassifyMethod.SetExtendedData("InputColumnNameAndId", "Classification Method");
			ProbeClassifyRelation = FixedEnumParameter<Translocation.ClassifyRelation>.Create(this, "translocationClassifyRelation",
				UserStrings.TranslocationClassifyRelationDisplayName,
				UserStrings.TranslocationClassifyRelationDescription,
				(int)Translocation.ClassifyRelation.GreaterThan);
			ProbeClassifyRelation.SetIsPersistent(true);
			ProbeClassifyRelation.SetExtendedData("InputColumnNameAndId", "Greater or Less than for Classification");
			ProbeClassifyConstant = ValueParameter<double>.Create(this, "translocationProbeClassifyConstant",
				UserStrings.TranslocationClassifyCoefficientDisplayName,
				UserStrings.TranslocationClassifyCoefficientDescription, 0.7, 0, 1);
			ProbeClassifyConstant.SetIsPersistent(true);
			ProbeClassifyConstant.SetExtendedData("InputColumnNameAndId", "Value for Classification");
			CompartmentsMaximumIntensity = ValueParameter<int>.Create(this, "translocationCompartmentsMaximumIntensity",
				UserStrings.TranslocationCompartmentsMaximumIntensityDisplayName,
				UserStrings.TranslocationCompartmentsMaximumIntensityDescription, 0xffff);
			CompartmentsMaximumIntensity.SetIsPersistent(true);
			CompartmentsMaximumIntensity.SetExtendedData("InputColumnNameAndId", "Upper Mask Threshold");
			CompartmentsAutoSeparate = ValueParameter<bool>.Create(this, "translocationCompartmentsAutoSeparate",
				UserStrings.TranslocationCompartmentsAutoSeparateDisplayName,
				UserStrings.TranslocationCompartmentsAutoSeparateDescription, true);
			CompartmentsAutoSeparate.SetIsPersistent(true);
			CompartmentsAutoSeparate.SetExtendedData("InputColumnNameAndId", "Split Touching Cells");
			CompartmentsMinimumArea = ValueParameter<int>.Create(this, "translocationCompartmentsMinimumArea",
				UserStrings.TranslocationCompartmentsMinimumAreaDisplayName,
				UserStrings.TranslocationCompartmentsMinimumAreaDescription, 0);
			CompartmentsMinimumArea.SetIsPersistent(true);
			CompartmentsMinimumArea.SetExtendedData("InputColumnNameAndId", "Compartment Minimum Area");
			CompartmentsMaximumArea = ValueParameter<int>.Create(this, "translocationCompartmentsMaximumArea",
				UserStrings.TranslocationCompartmentsMaximumAreaDisplayName,
				UserStrings.TranslocationCompartmentsMaximumAreaDescription, 10000000);
			CompartmentsMaximumArea.SetIsPersistent(true);
			CompartmentsMaximumArea.SetExtendedData("InputColumnNameAndId", "Compartment Maximumm Area");
			RegionInnerDistance = ValueParameter<int>.Create(this, "translocationRegionInnerDistance",
				UserStrings.TranslocationRegionInnerDistanceDisplayName,
				UserStrings.TranslocationRegionInnerDistanceDescription, 1);
			RegionInnerDistance.SetIsPersistent(true);
			// Region parameters carry an array of column headings rather than a single one.
			RegionInnerDistance.SetExtendedData("InputColumnNameAndId", new string[] { "Inner Distance", "Inner Distance (Objects)" });
			RegionOuterDistance = ValueParameter<int>.Create(this, "translocationRegionOuterDistance",
				UserStrings.TranslocationRegionOuterDistanceDisplayName,
				UserStrings.TranslocationRegionOuterDistanceDescription, 1);
			RegionOuterDistance.SetIsPersistent(true);
			RegionOuterDistance.SetExtendedData("InputColumnNameAndId", new string[] { "Outer Distance", "Outer Distance (Objects)" });
			RegionOuterWidth = ValueParameter<int>.Create(this, "translocationRegionOuterWidth",
				UserStrings.TranslocationRegionOuterWidthDisplayName,
				UserStrings.TranslocationRegionOuterWidthDescription, 3);
			RegionOuterWidth.SetIsPersistent(true);
			RegionOuterWidth.SetExtendedData("InputColumnNameAndId", new string[] { "Outer Expansion", "Outer Distance (Objects)" });
		}
		#endregion

	}
}
