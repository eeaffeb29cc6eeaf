namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;

    using BelleRo.ImageAnalysis.Core;

    using BelleRo.Utilities.Parameters;
    using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;

    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Holes transform.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class HolesTransform : MorphologyTransformBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HolesTransform" /> class.
        /// </summary>
        public HolesTransform()
            : base("AdvancedProcessing.Holes", UserStrings.HolesTransformName, 1)
        {
        }

        /// <summary>
        /// Creates the default <see cref="TransformParameters" />  for this function.
        /// </summary>
        /// <returns>
        /// Returns the default parameters.
        /// </returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // Holes uses one enum option choosing detect or fill for dark or light holes.
            return this.CreateInputParameters(
                new HolesInputParameters(),
                UserStrings.HolesTransformName);
        }

        /// <summary>
        /// Protected, internal method which actually runs the transform.
        /// The pixels are passed in in <paramref name="sourcePixels" /> and will be of the
        /// dimensions specified in <paramref name="sourceWidth" />, <paramref name="sourceHeight" />,
        /// and <paramref name="sourceDepth" />.  Since this is the protected implementation, the
        /// caller has already validated the pixel dimensions.  The result is expected to be outputted
        /// in the pixels referenced by <paramref name="resultPixels" /> and they will be of the dimensions
        /// specified in <paramref name="resultWidth" />, <paramref name="resultHeight" />, and <paramref name="resultDepth" />.
        /// </summary>
        /// <param name="parameters">The input parameters.</param>
        /// <param name="sourcePixels">source pixels</param>
        /// <param name="sourceWidth">source width</param>
        /// <param name="sourceHeight">source height</param>
        /// <param name="sourceDepth">source depth</param>
        /// <param name="resultPixels">result pixels</param>
        /// <param name="resultWidth">result width</param>
        /// <param name="resultHeight">result height</param>
        /// <param name="resultDepth">result depth</param>
        /// <returns>
        /// Returns true if success; false otherwise.
        /// </returns>
        [CLSCompliant(false)]
        protected internal override unsafe bool ProtectedRun(TransformParameters parameters, void* sourcePixels, int sourceWidth, int sourceHeight, int sourceDepth, void* resultPixels, int resultWidth, int resultHeight, int resultDepth)
        {
            // Only HolesInputParameters is accepted; any other parameter type fails the cast and
            // yields null.
            var holesInputParameters = parameters.InputParameters as HolesInputParameters;
            if (holesInputParameters == null)
            {
                // Mismatched parameters throw rather than returning false.
                throw new System.ArgumentException("parameters not valid for this transform");
            }

            // The enum option is turned into two flags for the native call below.
            var holesOptions = holesInputParameters.HolesOption.GetValueAsEnum();
            // Both flags start false, so an option matching neither test below leaves both false.
            var darkHoles = false;
            var lightHoles = false;

            // DetectLightHoles also sets darkHoles, so that option sends both flags true;
            // FillDarkHoles, the default, matches neither test and leaves this flag false.
            if (holesOptions == HolesDetectionOption.DetectDarkHoles || holesOptions == HolesDetectionOption.DetectLightHoles)
            {
                darkHoles = true;
            }

            // lightHoles is set for DetectLightHoles and FillLightHoles. Resulting pairs (dark,
            // light): FillDarkHoles gives (false, false), DetectDarkHoles (true, false),
            // DetectLightHoles (true, true), FillLightHoles (false, true).
            if (holesOptions == HolesDetectionOption.DetectLightHoles || holesOptions == HolesDetectionOption.FillLightHoles)
            {
                lightHoles = true;
            }

            // The native library interprets the two flags; the enum value itself is never passed.
            return AdvancedProcessingLibraryManager.MorphologyProcessingLibrary.Holes(
                sourcePixels, sourceWidth, sourceHeight, sourceDepth, resultPixels, resultWidth, resultHeight, resultDepth, darkHoles, lightHoles);
        }

        #region Inner Classes

        /// <summary>
        /// Suppresses the suffix naming rule for this parameter class.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        private class HolesInputParameters : InputParametersBase
        {
            /// <summary>
            /// Storage key for the option; renaming it stops saved choices from loading.
            /// </summary>
            private const string _HolesOptionsParameterId = "HolesOption";

            public FixedEnumParameter<HolesDetectionOption> HolesOption { get; private set; }

            public HolesInputParameters() :
                base()
            {
                // The default option is FillDarkHoles.
                this.HolesOption = FixedEnumParameter<HolesDetectionOption>.Create(this, _HolesOptionsParameterId, UserStrings.HolesOptionsParameterName, UserStrings.HolesOptionsParameterDescription, (int)HolesDetectionOption.FillDarkHoles);
                // Persistent, so the chosen option is saved with the transform.
                this.HolesOption.SetIsPersistent(true);
            }
        }

        #endregion //Inner Classes
    }
}
