/*
 * Declares the basic translocation transform. It takes the compartment image and then the probe
 * image with translocation input parameters, and it reports 11 measurement columns covering inner
 * and outer area, intensity, correlation and classification. Its final step turns the feature map
 * and cell map into one segmentation stored under the default result mask name, while everything
 * else comes from TranslocationTransformBase.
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
    public class TranslocationTransform : TranslocationTransformBase
    {
        private const int _version = 1;

        public TranslocationTransform()
            : base("ApplicationModule.Translocation", _version)
        {
            // Result columns in row order, starting with ObjectID and ending with Classification.
            var columnNames = new List<string>
                                    {
                                        "ObjectID",
                                        "Inner Area",
                                        "Outer Area",
                                        "Total Inner Intensity",
                                        "Total Outer Intensity",
                                        "Mean Inner Intensity",
                                        "Median Inner Intensity",
                                        "Mean Outer Intensity",
                                        "Median Outer Intensity",
                                        "Correlation Coefficient",
                                        "Classification"
                                    };
            Properties = new TransformBaseProperties(UserStrings.TranslocationTransformDisplayName, _version, false, true, columnNames, true, false, false, true);
        }

        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();

            // Compartment image first, probe image second; this order sets the input image slots.
            string[] inputnames = new string[]
                                   {
                                       UserStrings.TranslocationCompartmentImageName,
                                       UserStrings.TranslocationProbeImageName
                                   };
            var input = new MultipleInputImageNames(inputnames, UserStrings.TranslocationTransformDisplayName);
            var parameters = new TransformParameters(
                UserStrings.TranslocationTransformDisplayName,
                UniqueId,
                Version,
                new TranslocationInputParameters(),
                input,
                new InputMaskNames(),
                new OutputImageNames(),
                new OutputMaskNames(),
                null);

            return parameters;
        }

        /// <summary>
        /// outputNames is ignored. The segmentation, coloured by the base class's
        /// FeatureColorMapping, is always stored under DefaultResultMaskName with the supplied
        /// metadata.
        /// </summary>
        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames)
        {
            var result = CreatePlaneSegmentation(featureResult, cellMap, FeatureColorMapping);
            AddResultSegmentationData(resultData, TransformBase.DefaultResultMaskName, result, metadata);
        }
    }
}
