/*
 * Declares the Transfluor transform: its 15 measurement columns, a two-image input list (the pits
 * image, then the nuclear image) with Transfluor input parameters, and the final step that turns
 * the feature map and cell map into one segmentation stored under the default result mask name.
 * Everything outside the parameter defaults, the column list and that final step comes from
 * TransfluorTransformBase.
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
    public class TransfluorTransform : TransfluorTransformBase
    {
        private const int _version = 1;

        public TransfluorTransform()
            : base("ApplicationModule.Transfluor", _version)
        {
            // Result columns in row order, starting with ObjectID; they become part of the
            // transform's properties below.
            var columnNames = new List<string>
                                    {
                                        "ObjectID",
                                        "Pit Count",
                                        "Pit Total Area",
                                        "Pit Integrated Intensity",
                                        "Pit Average Intensity",
                                        "Vesicle Count",
                                        "Vesicle Total Area",
                                        "Vesicle Integrated Intensity",
                                        "Vesicle Average Intensity",
                                        "Nuclear Total Area",
                                        "Nuclear Integrated Intensity",
                                        "Nuclear Average Intensity",
                                        "Texture Index",
                                        "Gradient Index",
                                        "Laplacian Index"
                                    };
            Properties = new TransformBaseProperties(UserStrings.TransfluorTransformDisplayName, _version, false, true, columnNames, true, false, false, true);
        }

        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();

            // The order of these names sets the order of the input image slots: pits image first,
            // nuclear image second.
            string[] inputnames = new string[]
                                   {
                                       UserStrings.TransfluorPitsImageName,
                                       UserStrings.TransfluorNuclearImageName
                                   };
            var input = new MultipleInputImageNames(inputnames, UserStrings.TransfluorTransformDisplayName);
            // Uses no input masks and no output image or mask names; the result segmentation is
            // named in ProcessAndAddResultSegmentationData rather than through these lists.
            var parameters = new TransformParameters(
                UserStrings.TransfluorTransformDisplayName,
                UniqueId,
                Version,
                new TransfluorInputParameters(),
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
