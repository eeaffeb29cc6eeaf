/*
 * Provides a granularity transform that reads two pixel images, granule and nuclear, and produces
 * a per-object segmentation with eleven measurement columns. The constructor sets the identity and
 * Properties. CreateDefaultParameterList builds the default parameters from the two image slots.
 * ProcessAndAddResultSegmentationData converts the feature result and cell map computed by
 * GranularityTransformBase into plane segmentation data and stores it in the result sink.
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
    /// MEF export as an ITransformFunction. With the shared creation policy, one instance is reused
    /// for all imports.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class GranularityTransform : GranularityTransformBase
    {
        /// <summary>
        /// One constant keeps the base version and the Properties version equal.
        /// </summary>
        private const int _version = 1;

        /// <summary>
        /// The base receives the fixed unique id and version first.
        /// </summary>
        public GranularityTransform()
            : base(
                uniqueId: "ApplicationModule.Granularity",
                version: _version
                )
        {
            // Column order as passed to Properties. ObjectID is followed by the pit count, area
            // and intensities, then the nuclear area and intensities, and finally the three index
            // columns.
            var columnNames = new List<string>{
                                        "ObjectID",
                                        "Pit Count",
                                        "Pit Total Area",
                                        "Pit Integrated Intensity",
                                        "Pit Average Intensity",
                                        "Nuclear Total Area",
                                        "Nuclear Integrated Intensity",
                                        "Nuclear Average Intensity",
                                        "Texture Index",
                                        "Gradient Index",
                                        "Laplacian Index"
                                    };

            // Pixels in, segmentation out. No segmentation input, pixel output or additional plane
            // is allowed, and object IDs are renumbered.
            Properties = new TransformBaseProperties(displayName: UserStrings.GranularityTransformDisplayName,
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
        /// Builds the defaults: two input image slots, new granularity input parameters, and the
        /// TransformParameters container that holds both.
        /// </summary>
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes",
            Justification =
                "The use of an internal namespace here follows a pre-existing supported design pattern and prevents others from referencing the specific derived " +
                "functions that BelleRo will dynamically load. Altering this would create backwards incompatibility.")]
        public override TransformParameters CreateDefaultParameterList()
        {
            // The base step runs first. The container below is what this method returns.
            base.CreateDefaultParameterList();

            // Create input image names parameter
            string[] imageNameDefaults = { UserStrings.GranularityGranuleImageName,
                                           UserStrings.GranularityNuclearImageName };
            // In array order, index 0 is the granule image and index 1 the nuclear image.
            var inputImageNames = new MultipleInputImageNames(imageNameDefaults, UserStrings.GranularityTransformDisplayName);

            // These input parameters are built without the image names.
            var inputParameters = new GranularityInputParameters();

            // The mask inputs and the image and mask outputs get new containers that are not
            // configured further.
            TransformParameters defaultTransformParameters = new TransformParameters(
                                        displayName: UserStrings.GranularityTransformDisplayName,
                                        transformId: UniqueId,
                                        version: Version,
                                        inputParameters: inputParameters,
                                        inputImageNames: inputImageNames,
                                        inputMaskNames: new InputMaskNames(),
                                        outputImageNames: new OutputImageNames(),
                                        outputMaskNames: new OutputMaskNames());

            // Returned with no parameter enablers.
            return defaultTransformParameters;
        }

        /// <summary>
        /// Receives the base's feature result and cell map for one plane. Builds segmentation data
        /// through FeatureColorMapping and adds it to resultData with the metadata.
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

            // Stored under TransformBase.DefaultResultMaskName, in line with producesSegmentation
            // being true.
            AddResultSegmentationData(resultData, TransformBase.DefaultResultMaskName, segData, metadata);
        }

    }
}
