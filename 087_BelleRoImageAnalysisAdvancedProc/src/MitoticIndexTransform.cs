/*
 * Provides a mitotic-index transform that reads two pixel images and produces a per-object
 * segmentation with seven measurement columns. The constructor fixes the identity and Properties.
 * CreateDefaultParameterList builds the default parameters from the two image slots.
 * ProcessAndAddResultSegmentationData converts the feature result and cell map computed by
 * MitoticIndexTransformBase into plane segmentation data for the result sink.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;

using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

using BelleRo.ImageAnalysis.Core;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Exported to MEF as an ITransformFunction. The shared policy means all importers get the same
    /// instance.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class MitoticIndexTransform : MitoticIndexTransformBase
    {
        /// <summary>
        /// The version given to the base and to Properties comes from this one constant.
        /// </summary>
        private const int _version = 1;

        /// <summary>
        /// The base constructor receives the fixed unique id and version.
        /// </summary>
        public MitoticIndexTransform()
            : base(
                uniqueId: "ApplicationModule.MitoticIndex",
                version: _version
                )
        {
            // Column order as given to Properties. ObjectID comes first, then the Mitotic flag,
            // then area and intensities for all nuclei, then intensities for the mitotic image.
            var columnNames = new List<string>{
                                        "ObjectID",
                                        "Mitotic",
                                        "All Nuclei Area",
                                        "All Nuclei Integrated Intensity",
                                        "All Nuclei Average Intensity",
                                        "Mitotic Integrated Intensity",
                                        "Mitotic Average Intensity"
                                    };

            // Pixels in, segmentation out. No segmentation input, pixel output or additional plane
            // is allowed, and object IDs are renumbered.
            Properties = new TransformBaseProperties(displayName: UserStrings.MitoticIndexTransformDisplayName,
                                                        version: _version,
                                                        acceptsSegmentation: false,
                                                        producesSegmentation: true,
                                                        objectMeasurementColumnNames: columnNames,
                                                        acceptsPixels: true,
                                                        producesPixels: false,
                                                        isAdditionalPlaneAllowed: false,
                                                        renumberObjectID: true);
        }

        /// <summary>
        /// Creates the defaults: two input image slots, new mitotic-index input parameters, and the
        /// TransformParameters container holding both.
        /// </summary>
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes",
            Justification =
                "The use of an internal namespace here follows a pre-existing supported design pattern and prevents others from referencing the specific derived " +
                "functions that BelleRo will dynamically load. Altering this would create backwards incompatibility.")]
        public override TransformParameters CreateDefaultParameterList()
        {
            // The base step runs first. The container built below is what gets returned.
            base.CreateDefaultParameterList();

            // Create input image names parameter
            string[] imageNameDefaults = { UserStrings.MitoticIndexAllNucleiDisplayName,
                                           UserStrings.MitoticIndexStainingImageName };
            // Index 0 takes the all-nuclei default name and index 1 the staining image name, in
            // array order.
            var inputImageNames = new MultipleInputImageNames(imageNameDefaults, UserStrings.MitoticIndexTransformDisplayName);

            // These input parameters are built without the image names.
            var inputParameters = new MitoticIndexInputParameters();

            // The mask inputs and the image and mask outputs get new, unconfigured containers.
            TransformParameters defaultTransformParameters = new TransformParameters(
                                        displayName: UserStrings.MitoticIndexTransformDisplayName,
                                        transformId: UniqueId,
                                        version: Version,
                                        inputParameters: inputParameters,
                                        inputImageNames: inputImageNames,
                                        inputMaskNames: new InputMaskNames(),
                                        outputImageNames: new OutputImageNames(),
                                        outputMaskNames: new OutputMaskNames());

            // No enablers are registered here.
            return defaultTransformParameters;
        }

        /// <summary>
        /// Receives the base's feature result and cell map for one plane. Builds segmentation data
        /// with FeatureColorMapping and adds it to resultData along with the metadata.
        /// </summary>
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes",
            Justification =
                "The use of an internal namespace here follows a pre-existing supported design pattern and prevents others from referencing the specific derived " +
                "functions that BelleRo will dynamically load. Altering this would create backwards incompatibility.")]
        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata,
                                                                    Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames)
        {
            // FeatureColorMapping is supplied by the base class.
            var segData = CreatePlaneSegmentation(featureResult, cellMap, FeatureColorMapping);

            // Stored under the default result mask name, consistent with producesSegmentation.
            AddResultSegmentationData(resultData, TransformBase.DefaultResultMaskName, segData, metadata);
        }

    }
}
