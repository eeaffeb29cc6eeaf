namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;
    using System.Collections.Generic;

    using System.ComponentModel.Composition;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;

    /// <summary>
    /// This is the transform function for nuclei counting
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class CountNucleiTransform : CountNucleiTransformBase
    {
        /// <summary>
        /// Version number passed to the base and to the properties; the same constant feeds both so
        /// they cannot disagree.
        /// </summary>
        private const int _version = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="CountNucleiTransform" /> class.
        /// </summary>
        public CountNucleiTransform()
            : base("Count Nuclei", _version)
        {
            // Feature names reported for each segmented nucleus; their order is the order the
            // features are listed for the segmentation output.
            var segmentationFeatures = new List<string>
                {
                    "ObjectID",
                    "Area",
                    "Integrated Intensity",
                    "Average Intensity"
                };

            // Properties are replaced here after the base constructor ran, so anything the base
            // set in its own properties object is superseded by this one.
            this.Properties = new TransformBaseProperties(UserStrings.CountNucleiTransformDisplayName, _version, false, true, segmentationFeatures, true, false, false, true);
        }

        /// <summary>
        /// Creates the default <see cref="TransformParameters"/> for this function.
        /// </summary>
        /// <returns>
        /// Returns the default parameters.
        /// </returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            // The base call runs first for whatever setup it performs; its returned parameters are
            // not used, and a fresh set built below is returned instead.
            base.CreateDefaultParameterList();

            // Nuclei counting takes one input image and no input masks, and declares empty output
            // image and output mask name lists; results leave through the segmentation path
            // instead.
            var parameterInfo = new TransformParameters(
                UserStrings.CountNucleiTransformDisplayName,
                this.UniqueId,
                this.Version,
                new CountNucleiInputParameters(),
                new SingleInputImageName(UserStrings.CountNucleiTransformDisplayName),
                new InputMaskNames(),
                new OutputImageNames(),
                new OutputMaskNames(),
                null);

            // A new parameter object is built on every call, so callers may change it without
            // affecting later defaults.
            return parameterInfo;
        }

        /// <summary>
        /// Method which processes the result obtained from the function that determines
        /// nuclei and its features, and then adds this output to the provided object.
        /// </summary>
        /// <param name="resultData">Output transform results here.</param>
        /// <param name="metadata">The metadata for the plane that was the source of this data.</param>
        /// <param name="featureResult">The nuclei data obtained as <see cref="Pixels"/> object.</param>
        /// <param name="cellMap">The cell map which is passed in parameter data.</param>
        /// <param name="outputNames">The user-defined output names associated with this transform.</param>
        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames)
        {
            // No extra per-object data is supplied, so the segmentation carries only what the
            // feature result and cell map provide.
            var segmentation = this.CreatePlaneSegmentation(featureResult, cellMap, null);
            // Results are always stored under the default mask name, so the user-defined output
            // names passed in have no effect on where the data lands.
            this.AddResultSegmentationData(resultData, TransformBase.DefaultResultMaskName, segmentation, metadata);
        }
    }
}
