/*
 * Defines the input settings for a Transfluor analysis. It holds three feature groups (pits,
 * vesicles and nuclei), each a FeatureDecorator with its own keys and defaults, plus a persistent
 * root-algorithm choice. TransfluorTransformBase.Run reads these settings, and after loading from
 * XML the pit and vesicle groups refresh their enable state.
 */
using System.Xml.Linq;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
  public class TransfluorInputParameters : InputParametersBase
  {
    public FixedEnumParameter<RootAlgorithm> RootAlgorithmType { get; private set; }
    public FeatureDecorator PitsFeature { get; private set; }
    public FeatureDecorator VesiclesFeature { get; private set; }
    public FeatureDecorator NuclearFeature { get; private set; }

    public TransfluorInputParameters()
    {
      // The key/default pairs follow the display name: pits default to widths 1.0 and 4.0,
      // intensity 1000 and a false use flag.
      PitsFeature = new FeatureDecorator(this, UserStrings.TransfluorPitsDisplayName, "transfluorPitsMinimumWidth", 1.0, "transfluorPitsMaximumWidth", 4.0, "transfluorPitsIntensity", 1000, "transfluorPitsUseFeature", false);
      PitsFeature.GenerateColumnInfoIds("Pit");
      VesiclesFeature = new FeatureDecorator(this, UserStrings.TransfluorVesiclesDisplayName, "transfluorVesiclesMinimumWidth", 4.0, "transfluorVesiclesMaximumWidth", 10.0, "transfluorVesiclesIntensity", 2000, "transfluorVesiclesUseFeature", false);
      VesiclesFeature.GenerateColumnInfoIds("Vesicle");
      // The nuclear group passes null for its use key and true for its flag, which matches Run
      // treating nuclei as always used.
      NuclearFeature = new FeatureDecorator(this, UserStrings.TransfluorNuclearDisplayName, "transfluorNuclearMinimumWidth", 5.0, "transfluorNuclearMaximumWidth", 30.0, "transfluorNuclearIntensity", 100, null, true);
      NuclearFeature.GenerateColumnInfoIds("Nucleus");
      // The default is MinimumPathExponent, stored as an int; it is persisted and labelled
      // "Algorithm" in the input columns.
      RootAlgorithmType = FixedEnumParameter<RootAlgorithm>.Create(this, "RootAlgorithmType", UserStrings.RootAlgorithmDisplayName, UserStrings.RootAlgorithmDescription, (int)RootAlgorithm.MinimumPathExponent);
      RootAlgorithmType.SetIsPersistent(true);
      RootAlgorithmType.SetExtendedData("InputColumnNameAndId", "Algorithm");
    }

    public override void FromXml(XElement xmlElement)
    {
      // The base must load the values first so the refresh below sees the loaded use flags, not
      // the defaults.
      base.FromXml(xmlElement);
      _RefreshEnableState();
    }

    private void _RefreshEnableState()
    {
      // Only pits and vesicles were given a use-feature key; the nuclear group was built with null
      // there.
      PitsFeature.RefreshEnableState();
      VesiclesFeature.RefreshEnableState();
    }
  }
}
