/*
 * Provides a live/dead transform that reads two pixel channels and produces a per-object
 * segmentation with eight measurement columns. The constructor fixes the identity and Properties.
 * CreateDefaultParameterList builds the default parameters around the two channel slots.
 * ProcessAndAddResultSegmentationData takes the feature result and cell map computed by
 * LiveDeadTransformBase, converts them to plane segmentation data and adds that data to the result
 * sink.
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
    /// Exported to MEF as an ITransformFunction. The shared policy means a single instance is
    /// handed to every importer.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class LiveDeadTransform : LiveDeadTransformBase
    {
        /// <summary>
        /// The same constant gives the version to the base and to Properties.
        /// </summary>
        private const int _version = 1;

        /// <summary>
        /// Passes the fixed unique id and version to the base constructor.
        /// </summary>
        public LiveDeadTransform()
            : base(
                uniqueId: "ApplicationModule.LiveDead",
                version: _version
                )
        {
            // Column order as given to Properties. ObjectID comes first, then the Live flag, then
            // area, integrated intensity and average intensity for channel 1 followed by the same
            // three for channel 2.
            var columnNames = new List<string>{
                                        "ObjectID",
                                        "Live",
                                        "Channel 1 Total Area",
                                        "Channel 1 Integrated Intensity",
                                        "Channel 1 Average Intensity",
                                        "Channel 2 Total Area",
                                        "Channel 2 Integrated Intensity",
                                        "Channel 2 Average Intensity"
                                    };

            // Pixels in, segmentation out. No segmentation input, pixel output or additional plane
            // is allowed, and object IDs are renumbered.
            Properties = new TransformBaseProperties(displayName: UserStrings.LiveDeadTransformDisplayName,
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
        /// Creates the defaults: two channel image slots, new live/dead input parameters, and the
        /// TransformParameters container holding both.
        /// </summary>
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes",
            Justification =
                "The use of an internal namespace here follows a pre-existing supported design pattern and prevents others from referencing the specific derived " +
                "functions that BelleRo will dynamically load. Altering this would create backwards incompatibility.")]
        public override TransformParameters CreateDefaultParameterList()
        {
            // The base step runs first. The container built below is returned.
            base.CreateDefaultParameterList();

            // Create input image names parameter
            string[] imageNameDefaults = { UserStrings.LiveDeadChannel1ImageName,
                                           UserStrings.LiveDeadChannel2ImageName };
            // Index 0 is channel 1 and index 1 is channel 2, following the array.
            var inputImageNames = new MultipleInputImageNames(imageNameDefaults, UserStrings.LiveDeadTransformDisplayName);

            // These input parameters do not receive the image names.
            var inputParameters = new LiveDeadInputParameters();

            // The mask inputs and the image and mask outputs get fresh containers that are not
            // configured here.
            TransformParameters defaultTransformParameters = new TransformParameters(
                                        displayName: UserStrings.LiveDeadTransformDisplayName,
                                        transformId: UniqueId,
                                        version: Version,
                                        inputParameters: inputParameters,
                                        inputImageNames: inputImageNames,
                                        inputMaskNames: new InputMaskNames(),
                                        outputImageNames: new OutputImageNames(),
                                        outputMaskNames: new OutputMaskNames());

            // No enablers are registered before returning.
            return defaultTransformParameters;
        }

        /// <summary>
        /// Called with one plane's feature result and cell map from the base. Converts them to
        /// segmentation data with FeatureColorMapping and adds that data to resultData with the
        /// plane metadata.
        /// </summary>
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes",
            Justification =
                "The use of an internal namespace here follows a pre-existing supported design pattern and prevents others from referencing the specific derived " +
                "functions that BelleRo will dynamically load. Altering this would create backwards incompatibility.")]
        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata,
                                                                    Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames)
        {
            // The colour mapping comes from the base class.
            var segData = CreatePlaneSegmentation(featureResult, cellMap, FeatureColorMapping);

            // The data is stored under the default result mask name, consistent with the
            // segmentation-producing flag.
            AddResultSegmentationData(resultData, TransformBase.DefaultResultMaskName, segData, metadata);
        }

    }
}
