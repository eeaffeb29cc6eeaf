/*
 * Builds the tunable inputs for a micronucleus analysis: a feature definition for nuclei and one
 * for micronuclei, distance limits, a border-exclusion switch, and four optional stains
 * (apoptotic, necrotic, probe A and probe B). Each stain has an on/off flag, a minimum intensity
 * and a minimum coverage. The constructor creates every parameter against this owner, marks it
 * persistent and tags it with a readable column label. Each stain's coverage parameter registers a
 * dependency on that stain's flag, and the matching handler lets the stain's intensity and
 * coverage be edited only while the flag is true. The same handlers run once at the end of
 * construction and again after XML loading, so the editable state follows the current flags at
 * both points.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
  using System.Diagnostics.CodeAnalysis;
  using System.Xml.Linq;
  using BelleRo.ImageAnalysis.Core;
  using BelleRo.Utilities.Parameters;
  using BelleRo.Utilities.Transforms;

  [SuppressMessage(
    "Microsoft.Naming", 
    "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  public class MicronucleiInputParameters : InputParametersBase
  {
    /// <summary>
    /// Detection settings for the main nuclei: widths from 5.0 to 30.0 and intensity 100 by
    /// default.
    /// </summary>
    public FeatureDecorator NucleiFeature { get; private set; }

    /// <summary>
    /// Double-valued with a default of 7.0; no limit object is passed, unlike the coverage
    /// parameters.
    /// </summary>
    public ValueParameter<double> NucleiMaxPolynucleatedDistance { get; private set; }

    public ValueParameter<int> NucleiMitoticMinimumIntensity { get; private set; }

    /// <summary>
    /// Integer bounded by FixedLimitInt to the closed range 0 to 100, with a default of 50.
    /// </summary>
    public ValueParameter<int> NucleiMitoticMinimumCoverage { get; private set; }

    public FeatureDecorator MicronucleiFeature { get; private set; }

    /// <summary>
    /// Together with the next property this sets a distance band around the main nucleus, 1.0 to
    /// 10.0 by default.
    /// </summary>
    public ValueParameter<double> MicronucleiMinimumNucleusDistance { get; private set; }

    public ValueParameter<double> MicronucleiMaximumNucleusDistance { get; private set; }

    /// <summary>
    /// Plain switch with a default of false; no other parameter depends on it.
    /// </summary>
    public ValueParameter<bool> ExcludeBorderNuclei { get; private set; }

    /// <summary>
    /// Gates the apoptotic intensity and coverage below: while it is false, the handler makes both
    /// non-modifiable. It defaults to true.
    /// </summary>
    public ValueParameter<bool> ApoptoticUseFeature { get; private set; }

    public ValueParameter<int> ApoptoticMinimumIntensity { get; private set; }

    public ValueParameter<int> ApoptoticMinimumCoverage { get; private set; }

    /// <summary>
    /// Necrotic is the only stain flag that defaults to false, so its intensity and coverage start
    /// out non-modifiable after construction.
    /// </summary>
    public ValueParameter<bool> NecroticUseFeature { get; private set; }

    public ValueParameter<int> NecroticMinimumIntensity { get; private set; }

    public ValueParameter<int> NecroticMinimumCoverage { get; private set; }

    public ValueParameter<bool> ProbeAUseFeature { get; private set; }

    public ValueParameter<int> ProbeAMinimumIntensity { get; private set; }

    public ValueParameter<int> ProbeAMinimumCoverage { get; private set; }

    public ValueParameter<bool> ProbeBUseFeature { get; private set; }

    public ValueParameter<int> ProbeBMinimumIntensity { get; private set; }

    public ValueParameter<int> ProbeBMinimumCoverage { get; private set; }

    /// <summary>
    /// Order matters here: each stain flag is created before the coverage parameter that depends on
    /// it. The refresh call at the end runs only after every property is assigned, because the
    /// handlers read the intensity and coverage properties without a null check.
    /// </summary>
    public MicronucleiInputParameters()
    {
      this.NucleiFeature = 
        new FeatureDecorator(
          this,
          UserStrings.MicronucleiNucleiFeatureDisplayName,
          "micronucleiNucleiMinimumWidth",
          5.0,
          "micronucleiNucleiMaximumWidth",
          30.0,
          "micronucleiNucleiIntensity",
          100,
          null,
          true);
      // Called on the nuclei feature right after it is built, with the label "Nucleus"; the
      // micronuclei feature gets "Micronucleus" below.
      this.NucleiFeature.GenerateColumnInfoIds("Nucleus");

      this.NucleiMaxPolynucleatedDistance =
        ValueParameter<double>.Create(
          this,
           "micronucleiNucleiMaximumPolynucleatedDistance",
           UserStrings.MicronucleiNucleiMaximumDistancePolynucleatedDisplayName,
           UserStrings.MicronucleiNucleiMaximumDistancePolynucleatedDescription,
           7.0);
      this.NucleiMaxPolynucleatedDistance.SetIsPersistent(true);
      // Every parameter stores a human-readable column label under the shared key
      // "InputColumnNameAndId".
      this.NucleiMaxPolynucleatedDistance.SetExtendedData("InputColumnNameAndId", "Polynucleated Maximum Distance");

      this.NucleiMitoticMinimumIntensity = 
        ValueParameter<int>.Create(
          this,
         "micronucleiNucleiMitoticMinimumIntensity",
         UserStrings.MicronucleiNucleiMitoticMinimumIntensityDisplayName,
         UserStrings.MicronucleiNucleiMitoticMinimumIntensityDescription,
         500);
      this.NucleiMitoticMinimumIntensity.SetIsPersistent(true);
      this.NucleiMitoticMinimumIntensity.SetExtendedData("InputColumnNameAndId", "Mitotic Cell Minimum Intensity");

      // Coverage parameters use the longer Create overload so they can pass Facets.DefaultFlags
      // and a FixedLimitInt(0, 100) bound. The intensity parameters use the short overload with no
      // bound.
      this.NucleiMitoticMinimumCoverage = 
        ValueParameter<int>.Create(
          this,
         "micronucleiNucleiMitoticMinimumCoverage",
         UserStrings.MicronucleiNucleiMitoticMinimumCoverageDisplayName,
         UserStrings.MicronucleiNucleiMitoticMinimumCoverageDescription,
         Facets.DefaultFlags,
         50,
         new FixedLimitInt(0, 100));
      this.NucleiMitoticMinimumCoverage.SetIsPersistent(true);
      this.NucleiMitoticMinimumCoverage.SetExtendedData("InputColumnNameAndId", "Mitotic Cell Minimum Coverage");

      // Micronuclei detection settings: widths from 1.0 to 10.0 and intensity 100 by default.
      this.MicronucleiFeature = 
        new FeatureDecorator(
          this,
          UserStrings.MicronucleiMicronucleiFeatureDisplayName,
          "micronucleiMicronucleiMinimumWidth",
          1.0,
          "micronucleiMicronucleiMaximumWidth",
          10.0,
          "micronucleiMicronucleiIntensity",
          100,
          null,
          true);
      this.MicronucleiFeature.GenerateColumnInfoIds("Micronucleus");

      this.MicronucleiMinimumNucleusDistance = 
        ValueParameter<double>.Create(
          this,
             "micronucleiMicronucleiMinimumDistance",
             UserStrings.MicronucleiMicronucleiMinimumDistanceFromMainDisplayName,
             UserStrings.MicronucleiMicronucleiMinimumDistanceFromMainDescription,
             1.0);
      this.MicronucleiMinimumNucleusDistance.SetIsPersistent(true);
      this.MicronucleiMinimumNucleusDistance.SetExtendedData("InputColumnNameAndId", "Minimum Distance From Main Nucleus");

      this.MicronucleiMaximumNucleusDistance = 
        ValueParameter<double>.Create(
          this,
             "micronucleiMicronucleiMaximumDistance",
             UserStrings.MicronucleiMicronucleiMaximumDistanceFromMainDisplayName,
             UserStrings.MicronucleiMicronucleiMaximumDistanceFromMainDescription,
             10.0);
      this.MicronucleiMaximumNucleusDistance.SetIsPersistent(true);
      this.MicronucleiMaximumNucleusDistance.SetExtendedData("InputColumnNameAndId", "Maximum Distance From Main Nucleus");

      this.ExcludeBorderNuclei = 
        ValueParameter<bool>.Create(
          this,
           "micronucleiExcludeBorderNuclei",
           UserStrings.MicronucleiExcludeBorderNucleiDisplayName,
           UserStrings.MicronucleiExcludeBorderNucleiDescription,
           false);
      this.ExcludeBorderNuclei.SetIsPersistent(true);
      this.ExcludeBorderNuclei.SetExtendedData("InputColumnNameAndId", "Exclude Border Nuclei");

      this.ApoptoticUseFeature = 
        ValueParameter<bool>.Create(
          this,
           "micronucleiApoptoticUseFeature",
           UserStrings.MicronucleiApoptoticFeatureDisplayName,
           UserStrings.MicronucleiApoptoticFeatureDescription,
           true);
      this.ApoptoticUseFeature.SetIsPersistent(true);
      this.ApoptoticUseFeature.SetExtendedData("InputColumnNameAndId", "Use Apoptotic Stain");

      this.ApoptoticMinimumIntensity =
        ValueParameter<int>.Create(
          this, 
          "micronucleiApoptoticMinimumIntensity",
          UserStrings.MicronucleiFeatureMinimumIntensityDisplayName,
          UserStrings.MicronucleiFeatureMinimumIntensityDescription,
          100);
      this.ApoptoticMinimumIntensity.SetIsPersistent(true);
      this.ApoptoticMinimumIntensity.SetExtendedData("InputColumnNameAndId", "Apoptotic Minimum Intensity");

      this.ApoptoticMinimumCoverage =
        ValueParameter<int>.Create(
          this,
          "micronucleiApoptoticCoverageIntensity",
          UserStrings.MicronucleiFeatureMinimumCoverageDisplayName,
          UserStrings.MicronucleiFeatureMinimumCoverageDescription,
          Facets.DefaultFlags,
          50,
          new FixedLimitInt(0, 100));
      this.ApoptoticMinimumCoverage.SetIsPersistent(true);
      // The dependency is registered only on the coverage parameter, yet its handler updates both
      // intensity and coverage. One registration per stain is therefore enough to keep the pair in
      // step.
      this.ApoptoticMinimumCoverage.AddDependencyOn(this.ApoptoticUseFeature, this._HandleApoptoticUseChange);
      this.ApoptoticMinimumCoverage.SetExtendedData("InputColumnNameAndId", "Apoptotic Minimum Coverage");

      this.NecroticUseFeature = 
        ValueParameter<bool>.Create(
          this,
           "micronucleiNecroticUseFeature",
           UserStrings.MicronucleiNecroticFeatureDisplayName,
           UserStrings.MicronucleiNecroticFeatureDescription,
           false);
      this.NecroticUseFeature.SetIsPersistent(true);
      this.NecroticUseFeature.SetExtendedData("InputColumnNameAndId", "Use Necrotic Stain");

      this.NecroticMinimumIntensity =
        ValueParameter<int>.Create(
          this, 
          "micronucleiNecroticMinimumIntensity",
          UserStrings.MicronucleiFeatureMinimumIntensityDisplayName,
          UserStrings.MicronucleiFeatureMinimumIntensityDescription,
          100);
      this.NecroticMinimumIntensity.SetIsPersistent(true);
      this.NecroticMinimumIntensity.SetExtendedData("InputColumnNameAndId", "Necrotic Minimum Intensity");

      this.NecroticMinimumCoverage =
        ValueParameter<int>.Create(
          this,
          "micronucleiNecroticCoverageIntensity",
          UserStrings.MicronucleiFeatureMinimumCoverageDisplayName,
          UserStrings.MicronucleiFeatureMinimumCoverageDescription,
          Facets.DefaultFlags,
          50,
          new FixedLimitInt(0, 100));
      this.NecroticMinimumCoverage.SetIsPersistent(true);
      this.NecroticMinimumCoverage.AddDependencyOn(this.NecroticUseFeature, this._HandleNecroticUseChange);
      this.NecroticMinimumCoverage.SetExtendedData("InputColumnNameAndId", "Necrotic Minimum Coverage");

      // Probe A and probe B flags both default to true, so their thresholds start out editable.
      this.ProbeAUseFeature = 
        ValueParameter<bool>.Create(
          this,
           "micronucleiProbeAUseFeature",
           UserStrings.MicronucleiProbeAFeatureDisplayName,
           UserStrings.MicronucleiProbeAFeatureDescription,
           true);
      this.ProbeAUseFeature.SetIsPersistent(true);
      this.ProbeAUseFeature.SetExtendedData("InputColumnNameAndId", "Use Probe A Stain");

      this.ProbeAMinimumIntensity =
        ValueParameter<int>.Create(
          this, 
          "micronucleiProbeAMinimumIntensity",
          UserStrings.MicronucleiFeatureMinimumIntensityDisplayName,
          UserStrings.MicronucleiFeatureMinimumIntensityDescription,
          100);
      this.ProbeAMinimumIntensity.SetIsPersistent(true);
      this.ProbeAMinimumIntensity.SetExtendedData("InputColumnNameAndId", "Probe A Minimum Intensity");

      this.ProbeAMinimumCoverage =
        ValueParameter<int>.Create(
          this,
          "micronucleiProbeACoverageIntensity",
          UserStrings.MicronucleiFeatureMinimumCoverageDisplayName,
          UserStrings.MicronucleiFeatureMinimumCoverageDescription,
          Facets.DefaultFlags,
          50,
          new FixedLimitInt(0, 100));
      this.ProbeAMinimumCoverage.SetIsPersistent(true);
      this.ProbeAMinimumCoverage.AddDependencyOn(this.ProbeAUseFeature, this._HandleProbeAUseChange);
      this.ProbeAMinimumCoverage.SetExtendedData("InputColumnNameAndId", "ProbeA Minimum Coverage");

      this.ProbeBUseFeature = 
        ValueParameter<bool>.Create(
          this,
           "micronucleiProbeBUseFeature",
           UserStrings.MicronucleiProbeBFeatureDisplayName,
           UserStrings.MicronucleiProbeBFeatureDescription,
           true);
      this.ProbeBUseFeature.SetIsPersistent(true);
      this.ProbeBUseFeature.SetExtendedData("InputColumnNameAndId", "Use Probe B Stain");

      this.ProbeBMinimumIntensity =
        ValueParameter<int>.Create(
          this,
          "micronucleiProbeBMinimumIntensity",
          UserStrings.MicronucleiFeatureMinimumIntensityDisplayName,
          UserStrings.MicronucleiFeatureMinimumIntensityDescription,
          100);
      this.ProbeBMinimumIntensity.SetIsPersistent(true);
      this.ProbeBMinimumIntensity.SetExtendedData("InputColumnNameAndId", "Probe B Minimum Intensity");

      this.ProbeBMinimumCoverage =
        ValueParameter<int>.Create(
          this,
          "micronucleiProbeBCoverageIntensity",
          UserStrings.MicronucleiFeatureMinimumCoverageDisplayName,
          UserStrings.MicronucleiFeatureMinimumCoverageDescription,
          Facets.DefaultFlags,
          50,
          new FixedLimitInt(0, 100));
      this.ProbeBMinimumCoverage.SetIsPersistent(true);
      this.ProbeBMinimumCoverage.AddDependencyOn(this.ProbeBUseFeature, this._HandleProbeBUseChange);
      this.ProbeBMinimumCoverage.SetExtendedData("InputColumnNameAndId", "Probe B Minimum Coverage");

      // Applies the four handlers once, so modifiability matches the default flags right away and
      // does not wait for a first flag change.
      this._RefreshEnableState();
    }

    /// <summary>
    /// Reacts only to the Value facet of the apoptotic flag and ignores changes to any other facet.
    /// The flag's current value goes straight to SetIsModifiable: true makes both thresholds
    /// editable and false locks them.
    /// </summary>
    private void _HandleApoptoticUseChange(Facets facet)
    {
      if (facet == Facets.Value)
      {
        // Skips the update while the flag property is still unassigned.
        if (this.ApoptoticUseFeature != null)
        {
          this.ApoptoticMinimumIntensity.SetIsModifiable(this.ApoptoticUseFeature.GetValue());
          this.ApoptoticMinimumCoverage.SetIsModifiable(this.ApoptoticUseFeature.GetValue());
        }
      }
    }

    /// <summary>
    /// Same pattern for the necrotic thresholds. With the default flag of false, the refresh at
    /// construction leaves both necrotic thresholds non-modifiable.
    /// </summary>
    private void _HandleNecroticUseChange(Facets facet)
    {
      if (facet == Facets.Value)
      {
        if (this.NecroticUseFeature != null)
        {
          this.NecroticMinimumIntensity.SetIsModifiable(this.NecroticUseFeature.GetValue());
          this.NecroticMinimumCoverage.SetIsModifiable(this.NecroticUseFeature.GetValue());
        }
      }
    }

    /// <summary>
    /// Same pattern for the probe A thresholds, driven by ProbeAUseFeature.
    /// </summary>
    private void _HandleProbeAUseChange(Facets facet)
    {
      if (facet == Facets.Value)
      {
        if (this.ProbeAUseFeature != null)
        {
          this.ProbeAMinimumIntensity.SetIsModifiable(this.ProbeAUseFeature.GetValue());
          this.ProbeAMinimumCoverage.SetIsModifiable(this.ProbeAUseFeature.GetValue());
        }
      }
    }

    /// <summary>
    /// Same pattern for the probe B thresholds, driven by ProbeBUseFeature.
    /// </summary>
    private void _HandleProbeBUseChange(Facets facet)
    {
      if (facet == Facets.Value)
      {
        if (this.ProbeBUseFeature != null)
        {
          this.ProbeBMinimumIntensity.SetIsModifiable(this.ProbeBUseFeature.GetValue());
          this.ProbeBMinimumCoverage.SetIsModifiable(this.ProbeBUseFeature.GetValue());
        }
      }
    }

    /// <summary>
    /// The base class reads parameter values from the XML first; modifiability is then re-applied
    /// so it matches the flags just read.
    /// </summary>
    public override void FromXml(XElement xmlElement)
    {
      base.FromXml(xmlElement);

      this._RefreshEnableState();
    }

    /// <summary>
    /// Calls each stain handler with Facets.Value, which passes their facet check, so all four
    /// threshold pairs are set from the current flag values whether or not any change notification
    /// fired. For example, flags read as apoptotic false and necrotic true leave the apoptotic
    /// thresholds locked and the necrotic thresholds editable.
    /// </summary>
    private void _RefreshEnableState()
    {
      this._HandleApoptoticUseChange(Facets.Value);
      this._HandleNecroticUseChange(Facets.Value);
      this._HandleProbeAUseChange(Facets.Value);
      this._HandleProbeBUseChange(Facets.Value);
    }
  }
}
