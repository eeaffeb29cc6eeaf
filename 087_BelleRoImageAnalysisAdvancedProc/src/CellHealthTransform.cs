/*
 * Provides a cell-health transform that reads three pixel images and produces a per-object
 * segmentation with thirteen measurement columns. The constructor sets the identity and
 * Properties, and CreateDefaultParameterList builds the default parameters from the three image
 * slots. ProcessAndAddResultSegmentationData takes the feature result and cell map computed by
 * CellHealthTransformBase, builds plane segmentation data and stores it in the result sink. No
 * enablers are registered, so no parameter here switches another on or off.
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
    /// Exported as an ITransformFunction with MEF's shared creation policy, so a single instance
    /// serves every importer.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class CellHealthTransform : CellHealthTransformBase
    {
        /// <summary>
        /// The same constant is passed to the base constructor and to Properties, so both report
        /// one version.
        /// </summary>
        private const int _version = 1;

        /// <summary>
        /// The base receives the fixed unique id and version before the body runs.
        /// </summary>
        public CellHealthTransform()
            : base(
                uniqueId: "ApplicationModule.CellHealth",
                version: _version
                )
        {
            // Column names, in the order handed to Properties. ObjectID comes first, then the
            // classification and the four state columns, then area and intensity columns for the
            // all-nuclei, apoptotic and dead images.
            var columnNames = new List<string>{
                                        "ObjectID",
                                        "Classification",
                                        "Viable",
                                        "Early Apoptotic",
                                        "Late Apoptotic",
                                        "Necrotic",
                                        "All Nuclei Total Area",
                                        "All Nuclei Integrated Intensity",
                                        "All Nuclei Average Intensity",
                                        "Apoptotic Integrated Intensity",
                                        "Apoptotic Average Intensity",
                                        "Dead Integrated Intensity",
                                        "Dead Average Intensity"
                                    };

            // Pixels in, segmentation out: no segmentation input, no pixel output and no
            // additional plane. Object IDs are renumbered.
            Properties = new TransformBaseProperties(displayName: UserStrings.CellHealthTransformDisplayName,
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
        /// Creates the default parameters: three named input image slots, a fresh
        /// CellHealthInputParameters, and a TransformParameters container that holds both.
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
            string[] imageNameDefaults = { UserStrings.CellHealthAllNucleiImageName,
                                           UserStrings.CellHealthApoptoticImageName,
                                           UserStrings.CellHealthDeadImageName };
            // Slot order follows the array: index 0 all nuclei, 1 apoptotic, 2 dead.
            var inputImageNames = new MultipleInputImageNames(imageNameDefaults, UserStrings.CellHealthTransformDisplayName);

            // Unlike the cell-cycle parameters, these are built without the image names.
            var inputParameters = new CellHealthInputParameters();

            // The mask inputs and the image and mask outputs get new containers. They are not
            // configured further here.
            TransformParameters defaultTransformParameters = new TransformParameters(
                                        displayName: UserStrings.CellHealthTransformDisplayName,
                                        transformId: UniqueId,
                                        version: Version,
                                        inputParameters: inputParameters,
                                        inputImageNames: inputImageNames,
                                        inputMaskNames: new InputMaskNames(),
                                        outputImageNames: new OutputImageNames(),
                                        outputMaskNames: new OutputMaskNames());

            // Returned without any parameter enablers.
            return defaultTransformParameters;
        }

        /// <summary>
        /// Receives the base's feature result and cell map for one plane. Converts them to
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

            // Stored under the default result mask name, in line with producesSegmentation being
            // true.
            AddResultSegmentationData(resultData, TransformBase.DefaultResultMaskName, segData, metadata);
        }

    }
}
