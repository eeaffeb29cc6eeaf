/*
 * Registers the Transfluor analysis as a shared MEF ITransformFunction with two hidden input
 * images, pits first and nuclear second, and three output masks. Processing maps sets of
 * feature-image values to those masks through AnalysisHelperFunctions.CreateResultMasks. The cell
 * map is not read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    [PartCreationPolicy(CreationPolicy.Shared), Export(typeof(ITransformFunction))]
    public class TransfluorObjectsTransform : TransfluorTransformBase
    {
        private const int _version = 1;

        /// <summary>
        /// Position matters: each name pairs with the value list at the same index in
        /// ProcessAndAddResultSegmentationData.
        /// </summary>
        private static readonly List<string> s_resultMaskNames = new List<string>
        {
            UserStrings.TransfluorNucleiDisplayName,
            UserStrings.TransfluorPitsDisplayName,
            UserStrings.TransfluorVesiclesDisplayName,
        };

        public TransfluorObjectsTransform()
            : base("ApplicationModuleObjects.Transfluor", _version)
        {
            Properties = new TransformBaseProperties(UserStrings.TransfluorObjectsTransformDisplayName, 1, false, true, new List<string>(), true, false, false, true, false, true);
        }

        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();
            var inputImageNames = new MultipleInputImageNames(new[] { UserStrings.TransfluorPitsImageName, UserStrings.TransfluorNuclearImageName }, UserStrings.TransfluorObjectsTransformDisplayName) { UiIsVisible = false };
            var resultMaskArray = new MultipleOutputMaskNames(s_resultMaskNames, UserStrings.TransfluorObjectsTransformDisplayName);
            var parameters = new TransformParameters(UserStrings.TransfluorObjectsTransformDisplayName, UniqueId, Version, new TransfluorInputParameters(), inputImageNames, new InputMaskNames(), new OutputImageNames(), resultMaskArray, null);
            return parameters;
        }

        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames)
        {
            // The value sets overlap, so one pixel can land in two masks. Value 2 goes to the
            // first and second mask, value 4 to the first and third, and 1, 3 and 5 each to one.
            // Values outside 1–5, such as 0, appear in none.
            var resultPixelMappings = new List<IList<int>>
            {
                new List<int> { 1, 2, 4 },
                new List<int> { 2, 3 },
                new List<int> { 4, 5 }
            };
            // Three names are needed; any other count makes CreateResultMasks throw
            // ArgumentException before any mask is stored.
            var names = outputNames.Cast<ValueParameter<string>>().Select(name => name.GetValue()).ToList();

            AnalysisHelperFunctions.CreateResultMasks(featureResult, resultPixelMappings, resultData, names, metadata);
        }
    }
}
