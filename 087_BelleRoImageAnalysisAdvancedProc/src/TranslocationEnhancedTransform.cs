/*
 * Declares the enhanced translocation transform. It takes two input images, the compartment image
 * and then the probe image, with its own input parameter type, and it reports 21 measurement
 * columns. These are the 11 columns of the plain translocation transform plus compartment, ratio
 * and stained-area columns. Its final step turns the feature map and cell map into one
 * segmentation stored under the default result mask name. Everything else comes from
 * TranslocationEnhancedTransformBase.
 */
namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using BelleRo.ImageAnalysis.Core;
    using BelleRo.Utilities.Image;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.BaseTypes;

    /// <summary>
    /// Exported through MEF as a shared ITransformFunction, so the container hands out a single
    /// instance.
    /// </summary>
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TranslocationEnhancedTransform : TranslocationEnhancedTransformBase
    {
        private const int _version = 1;

        public TranslocationEnhancedTransform()
            : base("ApplicationModule.TranslocationEnhanced", _version)
        {
            // Result columns in row order: object id, compartment values, inner and outer area and
            // intensity, ratios, correlation, classification, then stained-area values.
            var columnNames = new List<string>
                                    {
                                        "ObjectID",
                                        "Compartment Area",
                                        "Compartment Integrated Intensity",
                                        "Compartment Mean Intensity",
                                        "Inner Area",
                                        "Outer Area",
                                        "Total Inner Intensity",
                                        "Total Outer Intensity",
                                        "Mean Inner Intensity",
                                        "Median Inner Intensity",
                                        "Mean Outer Intensity",
                                        "Median Outer Intensity",
                                        "Outer To Inner Mean",
                                        "Outer To Inner Median",
                                        "Inner To Outer Mean",
                                        "Inner To Outer Median",
                                        "Correlation Coefficient",
                                        "Classification",
                                        "Stained Area",
                                        "Integrated Stained Intensity",
                                        "Mean Stained Intensity"
                                    };
            Properties = new TransformBaseProperties(
                UserStrings.TranslocationEnhancedTransformDisplayName, _version, false, true, columnNames, true, false, false, true);
        }

        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();

            // Compartment image first, probe image second; the same order as
            // TranslocationTransform, though each transform builds its own list.
            string[] inputnames = new string[]
                                   {
                                       UserStrings.TranslocationCompartmentImageName,
                                       UserStrings.TranslocationProbeImageName
                                   };
            var input = new MultipleInputImageNames(inputnames, UserStrings.TranslocationEnhancedTransformDisplayName);
            // Uses no input masks and no output image or mask names; the result segmentation is
            // named in ProcessAndAddResultSegmentationData rather than through these lists.
            var parameters = new TransformParameters(
                UserStrings.TranslocationEnhancedTransformDisplayName,
                UniqueId,
                Version,
                new TranslocationEnhancedInputParameters(),
                input,
                new InputMaskNames(),
                new OutputImageNames(),
                new OutputMaskNames(),
                null);

            return parameters;
        }

        /// <summary>
        /// outputNames is ignored. The segmentation, coloured by the base class's
        /// FeatureColorMapping, is always stored under DefaultResultMaskName.
        /// </summary>
        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames)
        {
            var result = CreatePlaneSegmentation(featureResult, cellMap, FeatureColorMapping);
            AddResultSegmentationData(resultData, TransformBase.DefaultResultMaskName, result, metadata);
        }
    }
}
