/*
 * Holds the settings for the neurite outgrowth transform: illumination type, cell body, nuclear
 * stain and outgrowth features, a cell body minimum area and a minimum significant growth. Each
 * parameter is registered against this instance, made persistent and tagged with an input column
 * name. NeuriteOutgrowthTransformBase.Run reads these values and converts calibrated widths, areas
 * and growth to uncalibrated units before the native call.
 */
using System.Xml.Linq;
using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.NeuriteOutgrowth;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;
using UserStrings = BelleRo.ImageAnalysis.AdvancedProcessing.UserStrings;
using BelleRo.ImageAnalysis.Core;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class NeuriteOutgrowthInputParameters : InputParametersBase
    {
        public FixedEnumParameter<IlluminationType> IlluminationTypeUsed { get; private set; }
        
        public FeatureDecorator CellBodiesFeature { get; private set; }
        public ValueParameter<double> CellBodiesMinimumArea { get; private set; }

        public FeatureDecorator NuclearStainFeature { get; private set; }
        
        public FeatureDecorator OutgrowthsFeature { get; private set; }
        public ValueParameter<double> OutgrowthsMinimumSignificantCellGrowth { get; private set; }


        public NeuriteOutgrowthInputParameters()
        {
            // The trailing 0 is the starting value. Run copies the chosen IlluminationType into
            // the native parameters unchanged.
            IlluminationTypeUsed = FixedEnumParameter<IlluminationType>.Create(this, "neuriteOutgrowthIllumination", UserStrings.NeuriteOutgrowthIlluminationTypeDisplayName, 
                UserStrings.NeuriteOutgrowthIlluminationTypeDescription, 0);
            IlluminationTypeUsed.SetIsPersistent( true );
            IlluminationTypeUsed.SetExtendedData("InputColumnNameAndId", "Illumination");
            
            // The minimum width slot gets the name NotUsed1 and a NaN default. Run reads only this
            // feature's maximum width (default 30.0) and intensity (default 100).
            CellBodiesFeature = new FeatureDecorator(this, UserStrings.NeuriteOutgrowthCellBodiesFeatureDisplayName, "NotUsed1", double.NaN,
                "neuriteOutgrowthCellBodiesMaximumWidth", 30.0,
                "neuriteOutgrowthCellBodiesIntensity", 100, null, false);
            CellBodiesFeature.GenerateColumnInfoIds("Cell Body");
            
            // The default is 50.0 in calibrated area units. Run converts it with
            // ConvertToUncalibratedArea before passing it on.
            CellBodiesMinimumArea = ValueParameter<double>.Create(this, "neuriteOutgrowthCellBodiesMinimumArea",
                UserStrings.NeuriteOutgrowthCellBodiesMinimumAreaDisplayName,
                UserStrings.NeuriteOutgrowthCellBodiesMinimumAreaDescription,
                50.0);
            CellBodiesMinimumArea.SetIsPersistent( true );
            CellBodiesMinimumArea.SetExtendedData("InputColumnNameAndId", "Cell Body Minimum Area");

            // This is the only feature given a use-feature parameter, defaulting to true. When it
            // is false, Run never loads the second image and passes a null nuclear image to the
            // native call.
            NuclearStainFeature = new FeatureDecorator(this, UserStrings.NeuriteOutgrowthNuclearStainFeatureDisplayName,
                "neuriteOutgrowthNuclearStainMinimumWidth", 5.0,
                "neuriteOutgrowthNuclearStainMaximumWidth", 30.0,
                "neuriteOutgrowthNuclearStainIntensity", 100,
                "neuriteOutgrowthNuclearStainUseFeature", true);
            NuclearStainFeature.GenerateColumnInfoIds("Nucleus");
            
            // This uses the same layout as the cell bodies feature, with NotUsed2 and NaN in the
            // minimum width slot. The maximum width defaults to 10.0 and the intensity to 50.
            OutgrowthsFeature = new FeatureDecorator(this, UserStrings.NeuriteOutgrowthOutgrowthsFeatureDisplayName, "NotUsed2", double.NaN,
                "neuriteOutgrowthOutgrowthsMaximumWidth", 10.0,
                "neuriteOutgrowthOutgrowthsIntensity", 50, null, false);
            OutgrowthsFeature.GenerateColumnInfoIds("Outgrowth");
            
            // The default is 0.0. Run treats it as a distance and converts it with
            // ConvertToUncalibratedDistance.
            OutgrowthsMinimumSignificantCellGrowth = ValueParameter<double>.Create(this, "neuriteOutgrowthOutgrowthsMinimumCellGrowth",
                UserStrings.NeuriteOutgrowthMinimumCellGrowthDisplayName,
                UserStrings.NeuriteOutgrowthMinimumCellGrowthDescription,
                0.0);
            OutgrowthsMinimumSignificantCellGrowth.SetIsPersistent( true );
            OutgrowthsMinimumSignificantCellGrowth.SetExtendedData("InputColumnNameAndId", "Minimum Growth for Significance");
        }

        public override void FromXml(XElement xmlElement)
        {
            base.FromXml(xmlElement);
            // After the base class loads values, the nuclear stain feature's enabled state is
            // refreshed so it agrees with the use-feature value just read from XML.
            NuclearStainFeature.RefreshEnableState();
        }
    }
}
