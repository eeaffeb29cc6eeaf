/*
 * Provides a fiber-tracing transform that reads a single pixel image and produces a segmentation
 * with one row of twelve measurements per traced object. The column names live in a readonly
 * instance field that the constructor passes to Properties. CreateDefaultParameterList builds the
 * defaults around one input image slot. ProcessAndAddResultSegmentationData turns the feature
 * result and cell map computed by FiberTracingTransformBase into plane segmentation data for the
 * result sink.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;

using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using System.Linq;

using BelleRo.ImageAnalysis.AdvancedProcessing.Primitives;
using BelleRo.ImageAnalysis.Core;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// Exported to MEF as an ITransformFunction. The shared creation policy gives all importers the
    /// same instance, and the class is left unsealed.
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [SuppressMessage("Microsoft.MSInternal", "CA902:InternalTypesShouldBeSealed",
        Justification =
            "This class is not sealed to ensure full backwards compatibility with the dynamic loading mechanism that BelleRo uses to load transforms.")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FiberTracingTransform : FiberTracingTransformBase
    {
        /// <summary>
        /// This constant is used both for the base constructor and for Properties.
        /// </summary>
        private const int _version = 1;
        /// <summary>
        /// Unlike the other transforms here, the column list is a readonly field. Its initializer
        /// runs before the constructor body, so the list exists when Properties is set. ObjectID is
        /// followed by ParentID and Has Children, then the length, shape, width and intensity
        /// measurements and the start and end coordinates.
        /// </summary>
        private readonly List<string> _defaultColumnNames = new List<string> {
                                                                                "ObjectID",
                                                                                "ParentID",
                                                                                "Has Children",
                                                                                "Length",
                                                                                "Straightness",
                                                                                "Direction",
                                                                                "Average Width",
                                                                                "Average Intensity",
                                                                                "Start X",
                                                                                "Start Y",
                                                                                "End X",
                                                                                "End Y"
        };

        /// <summary>
        /// Gives the base the fixed unique id and version, then declares Properties using the
        /// field's column list.
        /// </summary>
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes",
            Justification =
                "The use of an internal namespace here follows a pre-existing supported design pattern and prevents others from referencing the specific derived " +
                "functions that BelleRo will dynamically load. Altering this would create backwards incompatibility.")]
        public FiberTracingTransform()
            : base(
                uniqueId: "ApplicationModule.FiberTracing",
                version: _version
                )
        {
            // Pixels in, segmentation out. No segmentation input, pixel output or additional plane
            // is allowed, and object IDs are renumbered.
            Properties = new TransformBaseProperties(
                displayName: UserStrings.FiberTracingModuleTransformDisplayName,
                version: _version,
                acceptsSegmentation: false,
                producesSegmentation: true,
                objectMeasurementColumnNames: _defaultColumnNames,
                acceptsPixels: true,
                producesPixels: false,
                isAdditionalPlaneAllowed: false,
                renumberObjectID: true);
        }

        /// <summary>
        /// Builds the default parameters: a single input image slot, fresh fiber-tracing input
        /// parameters, and a TransformParameters container holding both.
        /// </summary>
        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes",
            Justification =
                "The use of an internal namespace here follows a pre-existing supported design pattern and prevents others from referencing the specific derived " +
                "functions that BelleRo will dynamically load. Altering this would create backwards incompatibility.")]
        public override TransformParameters CreateDefaultParameterList()
        {
            // The base step runs first. The container built below is the return value.
            base.CreateDefaultParameterList();

            // SingleInputImageName is used here in place of the multiple-name form the other
            // transforms use, so there is exactly one source slot and no indexed slots.
            var inputImageNames = new SingleInputImageName(UserStrings.FiberSourceDisplayName);
            // These input parameters are built without reference to the image slot.
            var inputParameters = new FiberTracingInputParameters();

            // The mask inputs and the image and mask outputs get new containers that are not
            // configured here.
            TransformParameters defaultTransformParameters = new TransformParameters(
                                        displayName: UserStrings.FiberTracingModuleTransformDisplayName,
                                        transformId: UniqueId,
                                        version: Version,
                                        inputParameters: inputParameters,
                                        inputImageNames: inputImageNames,
                                        inputMaskNames: new InputMaskNames(),
                                        outputImageNames: new OutputImageNames(),
                                        outputMaskNames: new OutputMaskNames());

            // Returned with no enablers registered.
            return defaultTransformParameters;
        }

        /// <summary>
        /// Called with the base's feature result and cell map for one plane. Converts them with
        /// FeatureColorMapping into segmentation data and adds that data to resultData along with
        /// the plane metadata.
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

            // Stored under the default result mask name, matching producesSegmentation.
            AddResultSegmentationData(resultData, TransformBase.DefaultResultMaskName, segData, metadata);
        }

    }
}
