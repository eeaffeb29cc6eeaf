/*
 * Registers the translocation analysis as a shared MEF ITransformFunction over a compartment image
 * and a probe image, both hidden from the UI. Its processing step turns feature-image values 1, 2,
 * 3 and 4 into four separate stored masks through AnalysisHelperFunctions.CreateResultMasks. The
 * cell map argument is not read.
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
    public class TranslocationObjectsTransform : TranslocationTransformBase
    {
        private const int _version = 1;

        /// <summary>
        /// List position fixes the pairing: the first name gets pixels valued 1, and the last gets
        /// pixels valued 4.
        /// </summary>
        private static readonly List<string> s_resultMaskNames = new List<string>
        {
            UserStrings.TranslocationNegativeOuterDisplayName,
            UserStrings.TranslocationNegativeInnerDisplayName,
            UserStrings.TranslocationPositiveInnerDisplayName,
            UserStrings.TranslocationPositiveOuterDisplayName,
        };

        public TranslocationObjectsTransform()
            : base("ApplicationModuleObjects.Translocation", _version)
        {
            Properties = new TransformBaseProperties(UserStrings.TranslocationObjectsTransformDisplayName, 1, false, true, new List<string>(), true, false, false, true, false, true);
        }

        public override TransformParameters CreateDefaultParameterList()
        {
            // The base result is discarded. The returned parameters carry
            // TranslocationInputParameters and the four default mask names.
            base.CreateDefaultParameterList();
            var inputImageNames = new MultipleInputImageNames(new[] { UserStrings.TranslocationCompartmentImageName, UserStrings.TranslocationProbeImageName }, UserStrings.TranslocationObjectsTransformDisplayName) { UiIsVisible = false };
            var resultMaskArray = new MultipleOutputMaskNames(s_resultMaskNames, UserStrings.TranslocationObjectsTransformDisplayName);

            var parameters = new TransformParameters(UserStrings.TranslocationObjectsTransformDisplayName, UniqueId, Version, new TranslocationInputParameters(), inputImageNames, new InputMaskNames(), new OutputImageNames(), resultMaskArray, null);
            return parameters;
        }

        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames)
        {
            // Single-value lists make the masks disjoint; for example, a pixel valued 3 is set
            // only in the third mask.
            var resultPixelMappings = new List<IList<int>>
            {
                new List<int> { 1 },
                new List<int> { 2 },
                new List<int> { 3 },
                new List<int> { 4 }
            };
            // If the name list does not hold exactly four entries, CreateResultMasks throws
            // ArgumentException before any mask is stored.
            var names = outputNames.Cast<ValueParameter<string>>().Select(name => name.GetValue()).ToList();

            AnalysisHelperFunctions.CreateResultMasks(featureResult, resultPixelMappings, resultData, names, metadata);
        }
    }
}
