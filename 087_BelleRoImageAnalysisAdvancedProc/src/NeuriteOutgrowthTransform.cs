/*
 * Provides a neurite-outgrowth transform that reads a neurite image and a nuclear image and
 * produces a per-object segmentation with ten measurement columns. The constructor fixes the
 * identity and Properties. CreateDefaultParameterList builds the default parameters from the two
 * image slots. ProcessAndAddResultSegmentationData converts the feature result and cell map
 * computed by NeuriteOutgrowthTransformBase into plane segmentation data and stores it in the
 * result sink.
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
    /// Exported to MEF as an ITransformFunction. The shared creation policy means every importer
    /// receives the same instance.
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NeuriteOutgrowthTransform : NeuriteOutgrowthTransformBase
    {
        /// <summary>
        /// One constant supplies the version to both the base and Properties.
        /// </summary>
        private const int _version = 1;

        /// <summary>
        /// Passes the fixed unique id and version to the base constructor.
        /// </summary>
        public NeuriteOutgrowthTransform()
            : base(
                uniqueId: "ApplicationModule.NeuriteOutgrowth",
                version: _version
                )
        {
            // Column order as given to Properties. ObjectID comes first, then the geodesic length,
            // the process count and the mean, median and maximum process growth. After those come
            // the branch count, straightness, cell body area and intensity per unit area.
            var columnNames = new List<string>
                                {
                                    "ObjectID",
                                    "Total Geodesic Length",
                                    "Number Of Processes",
                                    "Mean Process Growth",
                                    "Median Process Growth",
                                    "Max Process Growth",
                                    "Number Of Branches",
                                    "Overall Straightness",
                                    "Cell Body Area",
                                    "Intensity Per Unit Area"
                                };

            // Pixels in, segmentation out. No segmentation input, pixel output or additional plane
            // is allowed, and object IDs are renumbered.
            Properties = new TransformBaseProperties(displayName: UserStrings.NeuriteOutgrowthTransformDisplayName,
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
        /// Creates the defaults: two input image slots, new neurite-outgrowth input parameters, and
        /// the TransformParameters container holding both.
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
            string[] imageNameDefaults = { UserStrings.NeuriteOutgrowthNeuriteImage,
                                           UserStrings.NeuriteOutgrowthNuclearImage };
            // Index 0 is the neurite image and index 1 the nuclear image, in array order.
            var inputImageNames = new MultipleInputImageNames(imageNameDefaults, UserStrings.NeuriteOutgrowthTransformDisplayName);

            // These input parameters are built without the image names.
            var inputParameters = new NeuriteOutgrowthInputParameters(); 
                                        
            // The mask inputs and the image and mask outputs get fresh containers that are not
            // configured here.
            TransformParameters defaultTransformParameters = new TransformParameters(
                                        displayName: UserStrings.NeuriteOutgrowthTransformDisplayName,
                                        transformId: UniqueId,
                                        version: Version,
                                        inputParameters: inputParameters,
                                        inputImageNames: inputImageNames,
                                        inputMaskNames: new InputMaskNames(),
                                        outputImageNames: new OutputImageNames(),
                                        outputMaskNames: new OutputMaskNames());


            // Returned with no parameter enablers registered.
            return defaultTransformParameters;
        }

        /// <summary>
        /// Receives the base's feature result and cell map for one plane. Builds segmentation data
        /// with FeatureColorMapping and adds it to resultData with the plane metadata.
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

            // Stored under the default result mask name, matching producesSegmentation being true.
            AddResultSegmentationData(resultData, TransformBase.DefaultResultMaskName, segData, metadata);
        }

    }
}
