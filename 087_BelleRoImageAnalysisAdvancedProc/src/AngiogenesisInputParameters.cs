/*
 * Describes the inputs of the angiogenesis transform: one feature block holding a minimum width, a
 * maximum width and an intensity, plus a choice of segment detection method. The constructor
 * creates both with their defaults. AngiogenesisTransformBase.Run casts its input parameters to
 * this type and validates the feature block. It then converts the widths to pixels using the plane
 * metadata and passes them, with the intensity and detection type, to the native routine.
 */
using System.Diagnostics.CodeAnalysis;
using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives.Angiogenesis;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class AngiogenesisInputParameters : InputParametersBase
    {
        /// <summary>
        /// Gets the segment detection parameter.
        /// </summary>
        /// <value>The segment detection.</value>
        public FixedEnumParameter<SegmentDetectionType> SegmentDetection
        {
            get; private set;
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        /// <value>The feature parameter collection.</value>
        public FeatureDecorator Parameters
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AngiogenesisInputParameters"/> class.
        /// </summary>
        public AngiogenesisInputParameters()
        {
            // Defaults are 5 and 30 for the widths and 100 for intensity; Run rejects the whole
            // set with an exception when Validate fails.
            Parameters = new FeatureDecorator(this, UserStrings.AngiogenesisParametersDisplayName,
                                            "angiogenesisPitsMinimumWidth", 5, "angiogenesisMaximumWidth", 30,
                                            "angiogenesisIntensity", 100, null, false);
            Parameters.GenerateColumnInfoIds(null);

            // Create takes the default as an int, so WatershedSegmentation is cast before it is
            // passed.
            SegmentDetection =
                FixedEnumParameter<SegmentDetectionType>.Create(this, "SegmentDetection", UserStrings.AngiogenesisSegmentDetectionParameterDisplayName,
                UserStrings.AngiogenesisSegmentDetectionParameterDescription, (int)SegmentDetectionType.WatershedSegmentation);
            SegmentDetection.SetIsPersistent(true);
            SegmentDetection.SetExtendedData("InputColumnNameAndId", "Segment Detection");
        }
    }
}
