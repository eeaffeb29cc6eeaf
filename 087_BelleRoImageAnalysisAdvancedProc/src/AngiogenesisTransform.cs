/*
 * Registers the angiogenesis analysis as a shared MEF ITransformFunction. It gives the host its
 * identifier and version, the per-object attribute names it reports, and its default parameters.
 * Its result segmentation is built from the feature image through the base class's
 * CreatePlaneSegmentation and FeatureColorMapping.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    [PartCreationPolicy(CreationPolicy.Shared), Export(typeof(ITransformFunction))]
    public class AngiogenesisTransform : AngiogenesisTransformBase
    {
        private const int _version = 1;

        public AngiogenesisTransform()
            : base("ApplicationModule.Angiogenesis", _version)
        {
            // These measurement names go to TransformBaseProperties in this order, starting with
            // ObjectID.
            var attributesCreated = new List<string>
            {
                "ObjectID",
                "Total Tubule Length",
                "Mean Tubule Length",
                "Total Tubule Area",
                "Mean Tubule Area",
                "Percent Area Tubule Covered",
                "Average Tubule Thickness",    
                "Segments",
                "Branch Points",
                "Nodes",
                "Total Node Area",
                "Mean Node Area",
                "Percent Area Node Covered",
                "Connected Sets",
                "Length Per Set"
            };

            Properties = new TransformBaseProperties(UserStrings.AngiogenesisTransformDisplayName, 1, false, true, attributesCreated, true, false, false, true);
        }

        public override TransformParameters CreateDefaultParameterList()
        {
            // The base list is built and then discarded. The returned parameters use one input
            // image and empty sets of mask and output-image names.
            base.CreateDefaultParameterList();
            var parameters = new TransformParameters(UserStrings.AngiogenesisTransformDisplayName, UniqueId, Version, new AngiogenesisInputParameters(), new SingleInputImageName(UserStrings.AngiogenesisTransformDisplayName), new InputMaskNames(), new OutputImageNames(), new OutputMaskNames(), null);
            return parameters;
        }

        /// <summary>
        /// Stores the segmentation under DefaultResultMaskName and never reads outputNames, so
        /// renaming outputs does not change the stored name.
        /// </summary>
        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, StringParameterSuite outputNames)
        {
            var moduleResultMask = CreatePlaneSegmentation(featureResult, null, FeatureColorMapping);
            AddResultSegmentationData(resultData, DefaultResultMaskName, moduleResultMask, metadata);
        }
    }
}
