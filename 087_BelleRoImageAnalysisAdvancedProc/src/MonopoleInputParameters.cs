/*
 * Holds the user-editable settings for the monopole transform: a root algorithm choice, a DNA
 * structures feature with width and intensity values, and two correlation cutoffs. The constructor
 * registers each parameter against this instance, marks it persistent and tags it with an input
 * column name. MonopoleTransformBase.Run reads these values, converts the widths to pixels with
 * the image metadata, and passes everything to the native routine. The two read-only name
 * properties only return localized display strings.
 */
using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;
using BelleRo.ImageAnalysis.Core;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MonopoleInputParameters : InputParametersBase
    {
        /// <summary>
        /// The chosen RootAlgorithm member is copied unchanged into the native parameter block as
        /// rootAlgorithm.
        /// </summary>
        public FixedEnumParameter<RootAlgorithm> RootAlgorithmType { get; private set; }
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dna")]
        public FeatureDecorator DnaStructuresFeature { get; private set; }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode",
            Justification = "Used in UI")]
        public string MicrotubulesFeatureName
        {
            get { return UserStrings.MonopoleMicrotubulesFeatureDisplayName; }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode",
            Justification = "Used in UI")]
        public string MicrotubulesClassificationLabelName
        {
            get { return UserStrings.MonopoleMicrotubulesClassificationLabel; }
        }        

        public ValueParameter<double> BipoleCutoff { get; private set; }
        public ValueParameter<double> MonopoleCutoff { get; private set; }
        
        
        public MonopoleInputParameters()
        {
            // The trailing 1 is the starting value handed to the enum parameter.
            RootAlgorithmType = FixedEnumParameter<RootAlgorithm>.Create(this, "RootAlgorithmType",
                UserStrings.RootAlgorithmDisplayName,
                UserStrings.RootAlgorithmDescription, 1);
            RootAlgorithmType.SetIsPersistent( true );
            RootAlgorithmType.SetExtendedData("InputColumnNameAndId", "Algorithm");
            
            // The widths default to 5.0 and 30.0 and the intensity to 100. Run calls Validate on
            // this feature before converting the widths to pixel counts, so out-of-range values
            // stop the run.
            DnaStructuresFeature = new FeatureDecorator( this, UserStrings.MonopoleDnaFeatureDisplayName,
                "monopoleDnaStructuresMinimumWidth", 5.0,
                "monopoleDnaStructuresMaximumWidth", 30.0,
                "monopoleDnaStructuresIntensity", 100, null, true);            
            DnaStructuresFeature.GenerateColumnInfoIds("DNA Structures");
            
            // The default is 0.3 and the value is limited to -1.0 through 1.0. Run passes it as
            // the interphase/bipole cutoff.
            BipoleCutoff = ValueParameter<double>.Create(this, "monopoleBipoleCutoff",
                UserStrings.MonopoleMicrotubulesBipoleDisplayName,
                UserStrings.MonopoleMicrotubulesBipoleDescription,
                Facets.DefaultFlags,
                0.3,
                new FixedLimitDouble(-1.0, 1.0),
                null);
            BipoleCutoff.SetIsPersistent( true );
            BipoleCutoff.SetExtendedData("InputColumnNameAndId", "Bipole Correlation Level");
            
            // The default is 0.6 with the same -1.0 to 1.0 limit. Run passes it as the
            // bipole/monopole cutoff, the second boundary after BipoleCutoff.
            MonopoleCutoff = ValueParameter<double>.Create(this, "monopoleMonopoleCutoff",
                UserStrings.MonopoleMicrotubulesMonopoleDisplayName,
                UserStrings.MonopoleMicrotubulesMonopoleDescription,
                Facets.DefaultFlags,
                0.6,
                new FixedLimitDouble(-1.0, 1.0),
                null);
            MonopoleCutoff.SetIsPersistent( true );
            MonopoleCutoff.SetExtendedData("InputColumnNameAndId", "Monopole Correlation Level");
        }
    }
}
