/*
 * Provides a monopole transform that reads a DNA image and a microtubule image and produces a
 * per-object segmentation with eleven measurement columns. The constructor sets the identity and
 * Properties. CreateDefaultParameterList builds the default parameters around the two image slots.
 * ProcessAndAddResultSegmentationData takes the feature result and cell map computed by
 * MonopoleTransformBase, converts them to plane segmentation data and adds that data to the result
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
    /// MEF export as an ITransformFunction. With the shared creation policy, one instance is reused
    /// for every import.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class MonopoleTransform : MonopoleTransformBase
    {
        /// <summary>
        /// One constant keeps the base version and the Properties version equal.
        /// </summary>
        private const int _version = 1;

        /// <summary>
        /// The fixed unique id and version go to the base constructor first.
        /// </summary>
        public MonopoleTransform()
            : base(
                uniqueId: "ApplicationModule.Monopole",
                version: _version
                )
        {
            // Column order as handed to Properties. ObjectID comes first, then the classification
            // and its three category columns, a correlation coefficient and the area, then
            // intensities for the DNA structures and microtubules images.
            var columnNames = new List<string>{
                                        "ObjectID",
                                        "Classification",
                                        "Interphase",
                                        "Bipole",
                                        "Monopole",
                                        "Correlation Coefficient",
                                        "Area",
                                        "DNA Structures Integrated Intensity",
                                        "DNA Structures Average Intensity",
                                        "Microtubules Integrated Intensity",
                                        "Microtubules Average Intensity"
                                    };

            // Pixels in, segmentation out. No segmentation input, pixel output or additional plane
            // is allowed, and object IDs are renumbered.
            Properties = new TransformBaseProperties(displayName: UserStrings.MonopoleTransformDisplayName,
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
        /// Builds the defaults: two input image slots, new monopole input parameters, and the
        /// TransformParameters container that holds both.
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
            string[] imageNameDefaults = { UserStrings.MonopoleDnaImageName, UserStrings.MonopoleMicrotubuleImageName };
            // Index 0 is the DNA image and index 1 the microtubule image, following the array.
            var inputImageNames = new MultipleInputImageNames(imageNameDefaults, UserStrings.MonopoleTransformDisplayName);

            // These input parameters are created without the image names.
            var inputParameters = new MonopoleInputParameters();

            // The mask inputs and the image and mask outputs get new containers that are not
            // configured further.
            TransformParameters defaultTransformParameters = new TransformParameters(
                                        displayName: UserStrings.MonopoleTransformDisplayName,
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
        /// Called with one plane's feature result and cell map from the base. Converts them via
        /// FeatureColorMapping into segmentation data and adds that data to resultData with the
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

            // Stored under TransformBase.DefaultResultMaskName, in line with the
            // segmentation-producing flag.
            AddResultSegmentationData(resultData, TransformBase.DefaultResultMaskName, segData, metadata);
        }

    }
}
