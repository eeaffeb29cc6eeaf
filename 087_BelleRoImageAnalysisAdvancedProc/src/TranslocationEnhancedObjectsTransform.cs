/*
 * Registers the enhanced translocation analysis as a shared MEF ITransformFunction that takes a
 * compartment image and a probe image. Processing splits the feature image into four masks, one
 * for each pixel value from 1 to 4, through AnalysisHelperFunctions.CreateResultMasks, and ignores
 * the cell map. The mask names and value mapping match TranslocationObjectsTransform; only the
 * base class, identifier and input-parameter type differ.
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
    public class TranslocationEnhancedObjectsTransform : TranslocationEnhancedTransformBase
    {
        private const int _version = 1;

        /// <summary>
        /// Index i names the mask for feature value i + 1, so with the default names negative outer
        /// gets 1 and positive outer gets 4.
        /// </summary>
        private static readonly List<string> s_resultMaskNames = new List<string>
        {
            UserStrings.TranslocationNegativeOuterDisplayName,
            UserStrings.TranslocationNegativeInnerDisplayName,
            UserStrings.TranslocationPositiveInnerDisplayName,
            UserStrings.TranslocationPositiveOuterDisplayName,
        };

        public TranslocationEnhancedObjectsTransform()
            : base("ApplicationModuleObjects.TranslocationEnhanced", _version)
        {
            Properties = new TransformBaseProperties(UserStrings.TranslocationEnhancedObjectsTransformDisplayName, 1, false, true, new List<string>(), true, false, false, true, false, true);
        }

        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();
            // The compartment image is listed first and the probe second; both inputs are hidden
            // from the UI.
            var inputImageNames = new MultipleInputImageNames(new[] { UserStrings.TranslocationCompartmentImageName, UserStrings.TranslocationProbeImageName }, UserStrings.TranslocationEnhancedObjectsTransformDisplayName) { UiIsVisible = false };
            var resultMaskArray = new MultipleOutputMaskNames(s_resultMaskNames, UserStrings.TranslocationEnhancedObjectsTransformDisplayName);

            var parameters = new TransformParameters(UserStrings.TranslocationEnhancedObjectsTransformDisplayName, UniqueId, Version, new TranslocationEnhancedInputParameters(), inputImageNames, new InputMaskNames(), new OutputImageNames(), resultMaskArray, null);
            return parameters;
        }

        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames)
        {
            // Each list holds a single value, so the four masks never overlap. Pixels with values
            // outside 1–4, including 0, are in no mask.
            var resultPixelMappings = new List<IList<int>>
            {
                new List<int> { 1 },
                new List<int> { 2 },
                new List<int> { 3 },
                new List<int> { 4 }
            };
            // The name count must be four to match the four mappings, or CreateResultMasks throws
            // ArgumentException.
            var names = outputNames.Cast<ValueParameter<string>>().Select(name => name.GetValue()).ToList();

            AnalysisHelperFunctions.CreateResultMasks(featureResult, resultPixelMappings, resultData, names, metadata);
        }
    }
}
