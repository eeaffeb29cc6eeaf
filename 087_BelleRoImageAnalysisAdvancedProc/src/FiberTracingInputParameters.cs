/*
 * Defines the persistent settings for fiber tracing, which FiberTracingTransformBase.Run reads.
 * They are illumination, algorithm, a fiber width and intensity feature, a minimum length, a
 * detection sensitivity, an intersection mode, a maximum bend and an optional custom gap. Each
 * parameter is created with its limits and default, marked persistent and tagged with an
 * InputColumnNameAndId label. The custom gap value is editable only while IsSpanningGapSpecified
 * is true. That rule is applied through a dependency, once in the constructor, and again after
 * FromXml loads saved values.
 */
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.FiberTracing;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class FiberTracingInputParameters : InputParametersBase
    {
        public FiberTracingInputParameters()
        {
            // The enum parameter is created with 0 as its last argument; compare
            // FiberIntersectionType, which passes 1.
            IlluminationTypeUsed = FixedEnumParameter<IlluminationType>.Create(this, "fiberTracingIllumination",
                                                                    UserStrings.NeuriteOutgrowthIlluminationTypeDisplayName,
                                                                    UserStrings.NeuriteOutgrowthIlluminationTypeDescription,
                                                                    0);
            IlluminationTypeUsed.SetIsPersistent(true);
            IlluminationTypeUsed.SetExtendedData("InputColumnNameAndId", "Illumination");

            AlgorithmTypeUsed = FixedEnumParameter<AlgorithmType>.Create(this, "FiberTracingAlgorithm",
                                                             UserStrings.NeuriteTracingAlgorithmTypeDisplayName,
                                                             UserStrings.NeuriteTracingAlgorithmTypeDescription,
                                                             0);
            AlgorithmTypeUsed.SetIsPersistent(true);
            AlgorithmTypeUsed.SetExtendedData("InputColumnNameAndId", "Algorithm");

            // The fiber widths default to 5 to 10 and the intensity to 50. Run reads these as
            // calibrated distances and converts them itself.
            FiberFeature = new FeatureDecorator(this, UserStrings.FiberTracingFiberFeatureDisplayName,
                                        "fiberTracingMinimumWidth", 5,
                                        "fiberTracingMaximumWidth", 10,
                                        "fiberTracingIntensity", 50,
                                        null,
                                        false);
            // The "Fibers" argument is the point where this decorator's column ids differ from
            // those of nuclei counting, which passes null.
            FiberFeature.GenerateColumnInfoIds("Fibers");
            
            // The limits allow any value from 0 upward, and the default of 0.0 sits at the lower
            // bound.
            MinimumFiberLength = ValueParameter<double>.Create(
                this, 
                "fiberTracingMinimumLength",
                UserStrings.FiberTracingMinimumFiberLengthDisplayName,
                UserStrings.FiberTracingMinimumFiberLengthDescription,
                Facets.All, 0.0,
                new FixedLimitDouble( 0.0, double.MaxValue ));
            MinimumFiberLength.SetIsPersistent(true);
            MinimumFiberLength.SetExtendedData("InputColumnNameAndId", "Minimum Fiber Length");
            
            // The default 0.5 lies in the middle of the allowed range of 0 to 1.
            FiberDetectionSensitivity = ValueParameter<double>.Create(
                this,
                "fiberTracingDetectionSensitivity",
                UserStrings.NeuriteTracingOutgrowthDetectionSensitivityDisplayName,
                UserStrings.NeuriteTracingOutgrowthDetectionSensitivityDescription,
                Facets.All,
                0.5,
                new FixedLimitDouble(0, 1));
            FiberDetectionSensitivity.SetIsPersistent(true);
            FiberDetectionSensitivity.SetExtendedData("InputColumnNameAndId", "Fiber Detection Sensitivity");

            FiberIntersectionType = FixedEnumParameter<IntersectionType>.Create(this, "fiberTracingIntersection",
                                                                    UserStrings.FiberTracingIntersectionTypeDisplayName,
                                                                    UserStrings.FiberTracingIntersectionTypeDescription,
                                                                    1);
            FiberIntersectionType.SetIsPersistent(true);
            FiberIntersectionType.SetExtendedData("InputColumnNameAndId", "Intersection");
            
            // The bend limit is between 0 and 180, with a default of 90.
            MaximumBendingDegree = ValueParameter<int>.Create(
                this,
                "fiberTracingMaximumBend",
                UserStrings.FiberTracingMaximumBendingDisplayName,
                UserStrings.FiberTracingMaximumBendingDescription,
                Facets.All,
                90,
                new FixedLimitInt(0, 180));
            MaximumBendingDegree.SetIsPersistent(true);
            MaximumBendingDegree.SetExtendedData("InputColumnNameAndId", "Fiber Bending");

            // When true, the custom gap below is used; Run passes its negation to the native code
            // as useDefaultProcessConnection.
            IsSpanningGapSpecified = ValueParameter<bool>.Create(
                this,
                "fiberTracingConnectProcessUseDefault",
                UserStrings.NeuriteTracingSpecifyProcessConnectionDisplayName,
                UserStrings.NeuriteTracingSpecifyProcessConnectionDescription,
                true);
            IsSpanningGapSpecified.SetIsPersistent(true);
            IsSpanningGapSpecified.SetExtendedData("InputColumnNameAndId", "Use Custom Process Gap");
            
            // The gap defaults to 5.0 and can be any value from 0 upward; Run converts it from
            // calibrated to uncalibrated distance.
            MaximumSpanningGap = ValueParameter<double>.Create(
                this,
                "fiberTracingMaximumGap",
                UserStrings.NeuriteTracingMaximumSpanGapDisplayName,
                UserStrings.NeuriteTracingMaximumSpanGapDescription,
                Facets.All,
                5.0,
                new FixedLimitDouble(0, double.MaxValue));
            MaximumSpanningGap.SetIsPersistent(true);
            MaximumSpanningGap.SetExtendedData("InputColumnNameAndId", "Custom Process Gap");

            // Any change to IsSpanningGapSpecified runs _HandleIsDefaultSpanningGapUsed, which
            // keeps the gap's editability in step with it.
            MaximumSpanningGap.AddDependencyOn(IsSpanningGapSpecified, _HandleIsDefaultSpanningGapUsed );

            // Called once here because the dependency only reacts to later changes, and the gap
            // must start out locked or unlocked to match the default of true.
            _HandleIsDefaultSpanningGapUsed(Facets.Value);

        }

        /// <summary>
        /// Changes on facets other than Value are ignored. The null check covers a call made before
        /// IsSpanningGapSpecified has been assigned.
        /// </summary>
        private void _HandleIsDefaultSpanningGapUsed(Facets facet)
        {
            if (facet == Facets.Value && IsSpanningGapSpecified != null)
                MaximumSpanningGap.SetIsModifiable( IsSpanningGapSpecified.GetValue());
        }

        /// <summary>
        /// Runs the base loading first so that the editability refresh sees the loaded checkbox
        /// value.
        /// </summary>
        public override void FromXml(System.Xml.Linq.XElement xmlElement)
        {
            base.FromXml(xmlElement);
            _RefreshEnableState();
        }

        /// <summary>
        /// The hook that re-applies every enable rule after loading; currently that is only the
        /// spanning gap rule.
        /// </summary>
        private void _RefreshEnableState()
        {
            _HandleIsDefaultSpanningGapUsed(Facets.Value);
        }

        public FixedEnumParameter<IlluminationType> IlluminationTypeUsed { get; private set;}

        public FixedEnumParameter<AlgorithmType> AlgorithmTypeUsed { get; private set; }

        public FeatureDecorator FiberFeature { get; private set; }

        public ValueParameter<double> MinimumFiberLength { get; private set; }

        public ValueParameter<double> FiberDetectionSensitivity { get; private set; }

        public ValueParameter<bool> IsSpanningGapSpecified { get; private set; }
        
        public ValueParameter<double> MaximumSpanningGap { get; private set; }

        public FixedEnumParameter<IntersectionType> FiberIntersectionType { get; private set; }
        
        public ValueParameter<int> MaximumBendingDegree { get; private set; }
    }
}
