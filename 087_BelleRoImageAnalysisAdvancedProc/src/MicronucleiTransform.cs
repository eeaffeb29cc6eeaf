/*
 * Provides a micronuclei transform that reads five pixel images and produces a per-object
 * segmentation with thirty measurement columns. The constructor sets the identity and Properties,
 * and CreateDefaultParameterList builds the default parameters from the five image slots. Unlike
 * its siblings, this class's segmentation hand-off receives an overlay image in addition to the
 * feature result and cell map. It builds the plane segmentation from that overlay and stores it in
 * the result sink.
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
    /// MEF export as an ITransformFunction. The shared creation policy yields one instance for
    /// every importer.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class MicronucleiTransform : MicronucleiTransformBase
    {
        /// <summary>
        /// A single constant supplies both the base version and the Properties version.
        /// </summary>
        private const int _version = 1;

        /// <summary>
        /// Hands the fixed unique id and version to the base before Properties is set.
        /// </summary>
        public MicronucleiTransform()
            : base(
                uniqueId: "ApplicationModule.Micronuclei",
                version: _version
                )
        {
            // Thirty column names, in the order handed to Properties. ObjectID comes first, then
            // the state and nucleation flags, the Probe A and Probe B columns, and the
            // micronucleus count. After those come area, integrated intensity and average
            // intensity groups for the DNA, nuclear, apoptotic, necrotic and both probe images.
            var columnNames = new List<string>{
                                        "ObjectID",
                                        "Healthy",
                                        "Interphase",
                                        "Mitotic",
                                        "Apoptotic",
                                        "Necrotic",
                                        "Mononucleated",
                                        "Binucleated",
                                        "Multinucleated",
                                        "Probe A",
                                        "Probe B",
                                        "Number of Micronuclei",
                                        "DNA Area",
                                        "DNA Integrated Intensity",
                                        "DNA Average Intensity",
                                        "Nuclear Area",
                                        "Nuclear Integrated Intensity",
                                        "Nuclear Average Intensity",
                                        "Apoptotic Integrated Intensity",
                                        "Apoptotic Average Intensity",
                                        "Apoptotic Area",
                                        "Necrotic Integrated Intensity",
                                        "Necrotic Average Intensity",
                                        "Necrotic Area",
                                        "Probe A Integrated Intensity",
                                        "Probe A Average Intensity",
                                        "Probe A Area",
                                        "Probe B Integrated Intensity",
                                        "Probe B Average Intensity",
                                        "Probe B Area"
                                    };

            // Pixels in, segmentation out. No segmentation input, pixel output or additional plane
            // is allowed, and object IDs are renumbered.
            Properties = new TransformBaseProperties(displayName: UserStrings.MicronucleiTransformDisplayName,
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
        /// Builds the defaults: five named input image slots, new micronuclei input parameters, and
        /// the TransformParameters container holding both.
        /// </summary>
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes",
            Justification =
                "The use of an internal namespace here follows a pre-existing supported design pattern and prevents others from referencing the specific derived " +
                "functions that BelleRo will dynamically load. Altering this would create backwards incompatibility.")]
        public override TransformParameters CreateDefaultParameterList()
        {
            // The base step runs first. The method returns the container built below.
            base.CreateDefaultParameterList();

            // Create input image names parameter
            string[] imageNameDefaults = { UserStrings.MicronucleiNuclearImageName,
                                           UserStrings.MicronucleiApoptoticImageName,
                                           UserStrings.MicronucleiNecroticImageName,
                                           UserStrings.MicronucleiProbeAImageName,
                                           UserStrings.MicronucleiProbeBImageName };
            // Slot order follows the array: 0 nuclear, 1 apoptotic, 2 necrotic, 3 probe A, 4 probe
            // B.
            var inputImageNames = new MultipleInputImageNames(imageNameDefaults, UserStrings.MicronucleiTransformDisplayName);

            // These input parameters are created without the image names.
            var inputParameters = new MicronucleiInputParameters();

            // The mask inputs and the image and mask outputs get fresh containers that are not
            // configured here.
            TransformParameters defaultTransformParameters = new TransformParameters(
                                        displayName: UserStrings.MicronucleiTransformDisplayName,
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
        /// This override's signature takes an extra overlayResult argument, which sits between
        /// featureResult and cellMap. It builds segmentation data from overlayResult and the cell
        /// map with FeatureColorMapping, then adds that data to resultData with the plane metadata.
        /// </summary>
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes",
            Justification =
                "The use of an internal namespace here follows a pre-existing supported design pattern and prevents others from referencing the specific derived " +
                "functions that BelleRo will dynamically load. Altering this would create backwards incompatibility.")]
        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata,
                                                                    Pixels featureResult, Pixels overlayResult, Pixels cellMap, 
                                                                    StringParameterSuite outputNames)
        {
            // The segmentation source here is overlayResult, where the other transforms in this
            // set pass featureResult.
            var segData = CreatePlaneSegmentation(overlayResult, cellMap, FeatureColorMapping);

            // Stored under TransformBase.DefaultResultMaskName, matching the
            // segmentation-producing flag.
            AddResultSegmentationData(resultData, TransformBase.DefaultResultMaskName, segData, metadata);
        }

    }
}
