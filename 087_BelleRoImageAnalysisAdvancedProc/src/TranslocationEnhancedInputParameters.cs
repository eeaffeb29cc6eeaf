/*
 * Declares the input settings for an enhanced translocation analysis. They cover the
 * root-algorithm choice, a compartment feature with intensity, area and separation limits, inner
 * and outer region distances, and the probe's background and classification rules. Each setting is
 * created against this set, and most are marked persistent and given an InputColumnNameAndId
 * label. The two classification choosers are the exceptions: they are built with explicit facets
 * and choice lists, and they are not marked persistent here.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Translocation;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Transforms;
using BelleRo.Utilities.Parameters;

#pragma warning disable 0618

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
  [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  public class TranslocationEnhancedInputParameters : InputParametersBase
  {
    /// <summary>
    /// This has the same default, MinimumPathExponent, and the same "Algorithm" column label as the
    /// Transfluor settings.
    /// </summary>
    public FixedEnumParameter<RootAlgorithm> RootAlgorithmType { get; private set; }
    
    /// <summary>
    /// This feature group holds the compartment width and intensity; the upper intensity bound and
    /// the area limits are separate settings below.
    /// </summary>
    public FeatureDecorator CompartmentsFeature { get; private set; }
    /// <summary>
    /// The default of 65535 is the largest unsigned 16-bit value.
    /// </summary>
    public ValueParameter<int> CompartmentsMaximumIntensity { get; private set; }
    /// <summary>
    /// The area defaults are 1.0 for the minimum and 10000.0 for the maximum.
    /// </summary>
    public ValueParameter<double> CompartmentsMinimumArea { get; private set; }
    public ValueParameter<double> CompartmentsMaximumArea { get; private set; }
    /// <summary>
    /// This defaults to true, with the column label "Separate Touching Compartments".
    /// </summary>
    public ValueParameter<bool> CompartmentsAutoSeparate { get; private set; }

    /// <summary>
    /// This is a plain read-only display string used as a section label; it is not a parameter
    /// registered with this set.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used in UI")]
    public string RegionMeasurementsLabel { get { return UserStrings.TranslocationRegionMeasurementsLabel; } }
    /// <summary>
    /// Inner distance, outer distance and outer width default to 0.0, 0 and 3; the integer literals
    /// become doubles.
    /// </summary>
    public ValueParameter<double> RegionInnerDistance { get; private set; }
    public ValueParameter<double> RegionOuterDistance { get; private set; }
    public ValueParameter<double> RegionOuterWidth { get; private set; }

    /// <summary>
    /// This is another label-only string, heading the probe settings.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used in UI")]
    public string TranslocationProbeLabelName { get { return UserStrings.TranslocationProbeLabelDisplayName; } }
    /// <summary>
    /// The background method defaults to BackgroundMethod.DefaultValue; ProbeGrayLevel holds its
    /// intensity and starts at 0.0.
    /// </summary>
    public FixedEnumParameter<BackgroundMethod> ProbeBackgroundMethod { get; private set; }
    public ValueParameter<double> ProbeGrayLevel { get; private set; }
    /// <summary>
    /// The method, the relation and the constant together form the classification rule; the
    /// defaults are Coefficient, GreaterThanOrEqual and 0.6.
    /// </summary>
    public FixedEnumParameter<ClassifyMethod> ProbeClassifyMethod { get; private set; }
    public FixedEnumParameter<ClassifyRelation> ProbeClassifyRelation { get; private set; }
    public ValueParameter<double> ProbeClassifyConstant { get; private set; }

    public TranslocationEnhancedInputParameters()
    {
      RootAlgorithmType = FixedEnumParameter<RootAlgorithm>.Create(this, "RootAlgorithmType", UserStrings.RootAlgorithmDisplayName, UserStrings.RootAlgorithmDescription, (int)RootAlgorithm.MinimumPathExponent);
      RootAlgorithmType.SetIsPersistent(true);
      RootAlgorithmType.SetExtendedData("InputColumnNameAndId", "Algorithm");

      // The first key/default pair is "NotUsed1" with NaN, so only the maximum width (10.0) and
      // the intensity (100) get numeric defaults. The null use key and true flag follow the
      // nuclear pattern.
      CompartmentsFeature = new FeatureDecorator(this, UserStrings.TranslocationCompartmentsFeatureDisplayName, "NotUsed1", double.NaN, "translocationCompartmentsMaximumWidth", 10.0, "translocationCompartmentsIntensity", 100, null, true);
      CompartmentsFeature.GenerateColumnInfoIds("Compartment");

      // Unlike the other numeric settings, the maximum intensity is an int parameter.
      CompartmentsMaximumIntensity = ValueParameter<int>.Create(this, "translocationCompartmentMaximumIntensity", UserStrings.TranslocationCompartmentsMaximumIntensityDisplayName, UserStrings.TranslocationCompartmentsMaximumIntensityDescription, 65535);
      CompartmentsMaximumIntensity.SetIsPersistent(true);
      CompartmentsMaximumIntensity.SetExtendedData("InputColumnNameAndId", "Compartment Maximum Intensity");

      CompartmentsMinimumArea = ValueParameter<double>.Create(this, "translocationCompartmentsMinimumArea", UserStrings.TranslocationCompartmentsMinimumAreaDisplayName, UserStrings.TranslocationCompartmentsMinimumAreaDescription, 1.0);
      CompartmentsMinimumArea.SetIsPersistent(true);
      CompartmentsMinimumArea.SetExtendedData("InputColumnNameAndId", "Compartments Minimum Area");

      CompartmentsMaximumArea = ValueParameter<double>.Create(this, "translocationCompartmentsMaximumArea", UserStrings.TranslocationCompartmentsMaximumAreaDisplayName, UserStrings.TranslocationCompartmentsMaximumAreaDescription, 10000.0);
      CompartmentsMaximumArea.SetIsPersistent(true);
      CompartmentsMaximumArea.SetExtendedData("InputColumnNameAndId", "Compartments Maximum Area");

      // Like every persisted setting here, this calls SetIsPersistent(true) right after Create and
      // then sets its column label.
      CompartmentsAutoSeparate = ValueParameter<bool>.Create(this, "translocationCompartmentsAutoSeparate", UserStrings.TranslocationCompartmentsAutoSeparateDisplayName, UserStrings.TranslocationCompartmentsAutoSeparateDescription, true);
      CompartmentsAutoSeparate.SetIsPersistent(true);
      CompartmentsAutoSeparate.SetExtendedData("InputColumnNameAndId", "Separate Touching Compartments");

      RegionInnerDistance = ValueParameter<double>.Create(this, "translocationRegionsInnerDistance", UserStrings.TranslocationInnerRegionDistanceDisplayName, UserStrings.TranslocationInnerRegionDistanceDescription, 0.0);
      RegionInnerDistance.SetIsPersistent(true);
      RegionInnerDistance.SetExtendedData("InputColumnNameAndId", "Region Inner Distance");

      // The literal 0 here is an integer, unlike the 0.0 used for the inner distance.
      RegionOuterDistance = ValueParameter<double>.Create(this, "translocationRegionsOuterDistance", UserStrings.TranslocationOuterRegionDistanceDisplayName, UserStrings.TranslocationOuterRegionDistanceDescription, 0);
      RegionOuterDistance.SetIsPersistent(true);
      RegionOuterDistance.SetExtendedData("InputColumnNameAndId", "Region Outer Distance");

      RegionOuterWidth = ValueParameter<double>.Create(this, "translocationRegionsOuterWidth", UserStrings.TranslocationOuterRegionWidthDisplayName, UserStrings.TranslocationOuterRegionWidthDescription, 3);
      RegionOuterWidth.SetIsPersistent(true);
      RegionOuterWidth.SetExtendedData("InputColumnNameAndId", "Region Outer Width");

      // The enum default is passed as an int cast, the same way as for RootAlgorithmType.
      ProbeBackgroundMethod = FixedEnumParameter<BackgroundMethod>.Create(this, "translocationProbeBackgroundMethod", UserStrings.TranslocationBackgroundMethodDisplayName, UserStrings.TranslocationBackgroundMethodDescription, (int)BackgroundMethod.DefaultValue);
      ProbeBackgroundMethod.SetIsPersistent(true);
      ProbeBackgroundMethod.SetExtendedData("InputColumnNameAndId", "Background Estimation Method");

      // The column label for this background intensity is "Probe Intensity".
      ProbeGrayLevel = ValueParameter<double>.Create(this, "translocationProbeBackgroundIntensity", UserStrings.TranslocationBackgroundGrayLevelsDisplayName, UserStrings.TranslocationBackgroundGrayLevelsDescription, 0.0);
      ProbeGrayLevel.SetIsPersistent(true);
      ProbeGrayLevel.SetExtendedData("InputColumnNameAndId", "Probe Intensity");

      // The three display strings for the choices are supplied in this order: out/in mean, out/in
      // median, coefficient.
      var classifyMethodChoices = new List<string>() { UserStrings.TranslocationClassifyMethodOutInMean, UserStrings.TranslocationClassifyMethodOutInMedian, UserStrings.TranslocationClassifyMethodCoefficient };
      // This overload takes explicit facets (Read, Modifiable, BehaviorAggregate), the default
      // Coefficient, a null argument and the choice list. SetIsPersistent is not called on it.
      ProbeClassifyMethod = FixedEnumParameter<ClassifyMethod>.Create(this, "translocationProbeClassifyMethod", UserStrings.TranslocationClassifyDisplayName, UserStrings.TranslocationClassifyDescription, Facets.Read | Facets.Modifiable | Facets.BehaviorAggregate, (int)ClassifyMethod.Coefficient, null, classifyMethodChoices);
      ProbeClassifyMethod.SetExtendedData("InputColumnNameAndId", "Classification Method");

      // These five relation labels are given in order: greater, less, greater-or-equal,
      // less-or-equal, equal.
      var classifyRelationChoices = new List<string>() { UserStrings.RelationGreater, UserStrings.RelationLess, UserStrings.RelationGreaterEqual, UserStrings.RelationLessEqual, UserStrings.RelationEqual };
      // The display name and description are empty strings; the default is GreaterThanOrEqual, and
      // SetIsPersistent is not called.
      ProbeClassifyRelation = FixedEnumParameter<ClassifyRelation>.Create(this, "translocationProbeClassifyRelation", string.Empty, string.Empty, Facets.Read | Facets.Modifiable | Facets.BehaviorAggregate, (int)ClassifyRelation.GreaterThanOrEqual, null, classifyRelationChoices);
      ProbeClassifyRelation.SetExtendedData("InputColumnNameAndId", "Comparison Type");

      // The cutoff defaults to 0.6 with an empty name and description, yet unlike the method and
      // relation it is marked persistent.
      ProbeClassifyConstant = ValueParameter<double>.Create(this, "translocationProbeClassifyConstant", string.Empty, string.Empty, 0.6);
      ProbeClassifyConstant.SetIsPersistent(true);
      ProbeClassifyConstant.SetExtendedData("InputColumnNameAndId", "Classification Cutoff");
    }
  }
}
