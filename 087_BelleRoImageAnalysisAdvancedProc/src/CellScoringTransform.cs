/*
 * Provides a cell-scoring transform that reads two pixel images, nuclei and marker, and produces a
 * per-object segmentation with ten measurement columns. The constructor fixes the identity and
 * declares Properties. CreateDefaultParameterList assembles the default parameters around the two
 * image slots. ProcessAndAddResultSegmentationData takes the feature result and cell map computed
 * by CellScoringTransformBase, converts them to plane segmentation data and adds it to the result
 * sink under the default mask name.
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
    /// MEF export as an ITransformFunction. The shared policy means the container creates one
    /// instance and reuses it for every import.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class CellScoringTransform : CellScoringTransformBase
    {
        /// <summary>
        /// A single constant supplies the version to both the base and Properties.
        /// </summary>
        private const int _version = 1;

        /// <summary>
        /// Passes the fixed unique id and the version to the base constructor.
        /// </summary>
        public CellScoringTransform()
            : base(
                uniqueId: "ApplicationModule.CellScoring",
                version: _version
                )
        {
            // Column order as given to Properties. ObjectID comes first, then the Positive flag
            // and the nuclear and cell areas, then integrated and average intensities for
            // wavelength 1 in the nucleus and wavelength 2 in the nucleus and cell.
            var columnNames = new List<string>{
                                        "ObjectID",
                                        "Positive",
                                        "Nuclear Area",
                                        "Cell Area",
                                        "Wavelength 1 Integrated Nuclear Intensity",
                                        "Wavelength 1 Average Nuclear Intensity",
                                        "Wavelength 2 Integrated Nuclear Intensity",
                                        "Wavelength 2 Average Nuclear Intensity",
                                        "Wavelength 2 Integrated Cell Intensity",
                                        "Wavelength 2 Average Cell Intensity"
                                    };

            // Pixels in, segmentation out. No segmentation input, no pixel output and no
            // additional plane are allowed, and object IDs are renumbered.
            Properties = new TransformBaseProperties(displayName: UserStrings.CellScoringTransformDisplayName,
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
        /// Assembles the defaults: two input image slots, a new CellScoringInputParameters, and the
        /// TransformParameters container holding both.
        /// </summary>
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes",
            Justification =
                "The use of an internal namespace here follows a pre-existing supported design pattern and prevents others from referencing the specific derived " +
                "functions that BelleRo will dynamically load. Altering this would create backwards incompatibility.")]
        public override TransformParameters CreateDefaultParameterList()
        {
            // The base step runs first. This method returns the container built below.
            base.CreateDefaultParameterList();

            // Create input image names parameter
            string[] imageNameDefaults = { UserStrings.CellScoringNucleiImageName1,
                                           UserStrings.CellScoringMarkerImageName2 };
            // Index 0 holds the nuclei image name and index 1 the marker image name, in array
            // order.
            var inputImageNames = new MultipleInputImageNames(imageNameDefaults, UserStrings.CellScoringTransformDisplayName);

            // These input parameters are built independently of the image names.
            var inputParameters = new CellScoringInputParameters();

            // Fresh, unconfigured containers are supplied for the mask inputs and the image and
            // mask outputs.
            TransformParameters defaultTransformParameters = new TransformParameters(
                                        displayName: UserStrings.CellScoringTransformDisplayName,
                                        transformId: UniqueId,
                                        version: Version,
                                        inputParameters: inputParameters,
                                        inputImageNames: inputImageNames,
                                        inputMaskNames: new InputMaskNames(),
                                        outputImageNames: new OutputImageNames(),
                                        outputMaskNames: new OutputMaskNames());

            // No enablers are registered for this transform.
            return defaultTransformParameters;
        }

        /// <summary>
        /// Receives one plane's feature result and cell map from the base processing. Builds
        /// segmentation data with FeatureColorMapping and adds it to resultData with the plane
        /// metadata.
        /// </summary>
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes",
            Justification =
                "The use of an internal namespace here follows a pre-existing supported design pattern and prevents others from referencing the specific derived " +
                "functions that BelleRo will dynamically load. Altering this would create backwards incompatibility.")]
        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata,
                                                                    Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames)
        {
            // FeatureColorMapping is provided by the base class.
            var segData = CreatePlaneSegmentation(featureResult, cellMap, FeatureColorMapping);

            // The result goes under TransformBase.DefaultResultMaskName, consistent with the
            // segmentation-producing flag.
            AddResultSegmentationData(resultData, TransformBase.DefaultResultMaskName, segData, metadata);
        }

    }
}
