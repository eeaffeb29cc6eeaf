/*
 * Provides a cell-cycle transform that takes pixel planes as input and produces a per-object
 * segmentation. The constructor fixes the transform's identity and its fifteen measurement
 * columns. CreateDefaultParameterList builds the default parameters from three named input images
 * and registers three parameter enablers. ProcessAndAddResultSegmentationData receives the feature
 * result and cell map computed by CellCycleTransformBase, turns them into plane segmentation data
 * and stores it in the result sink. This class supplies configuration and the final hand-off only;
 * the measurement itself happens in the base.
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
    /// Exported through MEF as an ITransformFunction with a shared creation policy, so the
    /// container gives every importer the same single instance.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class CellCycleTransform : CellCycleTransformBase
    {
        /// <summary>
        /// One constant feeds both the base constructor and Properties, so the two version values
        /// stay the same.
        /// </summary>
        private const int _version = 1;

        /// <summary>
        /// Hands the fixed unique id and the version to the base before the body assigns
        /// Properties.
        /// </summary>
        public CellCycleTransform()
            : base(
                uniqueId: "ApplicationModule.CellCycle",
                version: _version
                )
        {
            // Column names, in the order they are given to Properties. ObjectID comes first, then
            // the classification and phase columns, then the area and intensity measurements.
            // Adding, removing or reordering entries changes the column layout reported for each
            // object.
            var columnNames = new List<string>{
                                        "ObjectID",
                                        "Classification",
                                        "G0G1",
                                        "S Phase",
                                        "G2",
                                        "Early M",
                                        "Late M",
                                        "Apoptotic",
                                        "DNA Area",
                                        "DNA Integrated Intensity",
                                        "DNA Average Intensity",
                                        "Mitotic Integrated Intensity",
                                        "Mitotic Average Intensity",
                                        "Apoptotic Integrated Intensity",
                                        "Apoptotic Average Intensity",
                                    };

            // Declares pixels in and segmentation out. The transform accepts no segmentation,
            // produces no pixels and allows no additional plane. It also asks for object IDs to be
            // renumbered.
            Properties = new TransformBaseProperties(displayName: UserStrings.CellCycleTransformDisplayName,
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
        /// Builds the parameter set a new instance of this transform starts with. After the base
        /// step, it creates the three input image slots, the cell-cycle parameters bound to those
        /// slots, and the TransformParameters container. It then registers enablers, so that a
        /// change to a controlling parameter runs its handler against a dependent parameter.
        /// </summary>
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes",
            Justification =
                "The use of an internal namespace here follows a pre-existing supported design pattern and prevents others from referencing the specific derived " +
                "functions that BelleRo will dynamically load. Altering this would create backwards incompatibility.")]
        public override TransformParameters CreateDefaultParameterList()
        {
            // The base step runs first. The object this method returns is the one built below, not
            // the base's result.
            base.CreateDefaultParameterList();

            // Create input image names parameter and record IDs of the parameters
            // for the ones that enable/disable something when the value changes
            string[] imageNameDefaults = { UserStrings.CellCycleDnaContentImageName,
                                           UserStrings.CellCycleMitoticImageName,
                                           UserStrings.CellCycleApoptoticImageName };
            // Slot order follows imageNameDefaults: index 0 is the DNA content image, 1 the
            // mitotic image and 2 the apoptotic image. The enablers below address slots by these
            // indices, so reordering the array would attach them to the wrong images.
            var inputImageNames = new MultipleInputImageNames(imageNameDefaults, UserStrings.CellCycleTransformDisplayName);

            // Unlike the other transforms in this set, these input parameters are built from the
            // image names object, so both work against the same three slots.
            var inputParameters = new CellCycleInputParameters(inputImageNames);

            // The mask inputs and the image and mask outputs get new containers. Only the input
            // image names and input parameters are configured here.
            TransformParameters defaultTransformParameters = new TransformParameters(
                                        displayName: UserStrings.CellCycleTransformDisplayName,
                                        transformId: UniqueId,
                                        version: Version,
                                        inputParameters: inputParameters,
                                        inputImageNames: inputImageNames,
                                        inputMaskNames: new InputMaskNames(),
                                        outputImageNames: new OutputImageNames(),
                                        outputMaskNames: new OutputMaskNames());

            // Enabled/disable parameters that depend on another parameter
            defaultTransformParameters.AddParameterEnabler(  
                                    inputParameters.MitoticMethod,
                                    inputImageNames[1], // mitotic enabled
                                    CellCycleInputParameters.HandleMitoticMethodChange);

            // The mitotic enabler just above ties MitoticMethod to slot 1. This one ties the
            // apoptotic feature's UseFeature to slot 2 through HandleApoptoticUseChange.
            defaultTransformParameters.AddParameterEnabler(
                                    inputParameters.ApoptoticFeature.UseFeature,
                                    inputImageNames[2], // apoptotic enabled
                                    CellCycleInputParameters.HandleApoptoticUseChange);

            // The controlled target here is the GrayLevels parameter, not an image slot, so the
            // background method setting governs another parameter directly.
            defaultTransformParameters.AddParameterEnabler(
                                    inputParameters.BackgroundMethodUsed,
                                    inputParameters.GrayLevels,
                                    CellCycleInputParameters.HandleBackgroundMethodChange);

            // The returned container holds the input parameters, the names and all three enablers.
            return defaultTransformParameters;
        }

        /// <summary>
        /// Called with the base processing's feature result and cell map for one plane. Builds
        /// segmentation data from them using FeatureColorMapping, then adds that data to resultData
        /// together with the plane's metadata.
        /// </summary>
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes",
            Justification =
                "The use of an internal namespace here follows a pre-existing supported design pattern and prevents others from referencing the specific derived " +
                "functions that BelleRo will dynamically load. Altering this would create backwards incompatibility.")]
        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata,
                                                                    Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames)
        {
            // FeatureColorMapping comes from the base and decides how feature values are coloured
            // in the segmentation.
            var segData = CreatePlaneSegmentation(featureResult, cellMap, FeatureColorMapping);

            // The data is stored under TransformBase.DefaultResultMaskName, which matches the
            // producesSegmentation flag set in the constructor.
            AddResultSegmentationData(resultData, TransformBase.DefaultResultMaskName, segData, metadata);
        }

    }
}
