/*
 * Registers the monopole analysis as a shared MEF ITransformFunction that stores four masks: an
 * object mask from the cell map, then three masks from feature-image values 1, 2 and 3. The
 * default output-name list puts the object-mask name first, followed by s_resultMaskNames.
 * ProcessAndAddResultSegmentationData depends on that position: names[0] goes to
 * AnalysisHelperFunctions.CreateObjectMaskFromCellMap and the rest go to
 * AnalysisHelperFunctions.CreateResultMasks.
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
    public class MonopoleObjectsTransform : MonopoleTransformBase
    {
        private const int _version = 1;

        private static readonly string s_resultObjectMaskName = UserStrings.MonopoleObjectsTransformDisplayName;

        /// <summary>
        /// Order pairs each name with a feature value: the first gets 1, the second 2, the third 3.
        /// </summary>
        private static readonly List<string> s_resultMaskNames = new List<string>
        {
            UserStrings.MonopoleInterphaseDisplayName,
            UserStrings.MonopoleBipoleDisplayName,
            UserStrings.MonopoleMononpoleDisplayName,
        };

        public MonopoleObjectsTransform()
            : base("ApplicationModuleObjects.Monopole", _version)
        {
            Properties = new TransformBaseProperties(UserStrings.MonopoleObjectsTransformDisplayName, 1, false, true, new List<string>(), true, false, false, true, false, true);
        }

        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();
            // Two input images, DNA first and microtubule second, both hidden from the UI.
            var inputImageNames = new MultipleInputImageNames(new[] { UserStrings.MonopoleDnaImageName, UserStrings.MonopoleMicrotubuleImageName }, UserStrings.MonopoleObjectsTransformDisplayName) { UiIsVisible = false };
            var resultMaskNamesUnionObjectMask = new List<string> { s_resultObjectMaskName };
            resultMaskNamesUnionObjectMask.AddRange(s_resultMaskNames);
            var resultMaskArray = new MultipleOutputMaskNames(resultMaskNamesUnionObjectMask, UserStrings.MonopoleObjectsTransformDisplayName);
            var parameters = new TransformParameters(UserStrings.MonopoleObjectsTransformDisplayName, UniqueId, Version, new MonopoleInputParameters(), inputImageNames, new InputMaskNames(), new OutputImageNames(), resultMaskArray, null);
            return parameters;
        }

        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames)
        {
            // Enumerable.Cast throws InvalidCastException if any output parameter is not a
            // ValueParameter<string>.
            var names = outputNames.Cast<ValueParameter<string>>().Select(name => name.GetValue()).ToList();

            AnalysisHelperFunctions.CreateObjectMaskFromCellMap(cellMap, resultData, names[0], metadata);
            var resultPixelMappings = new List<IList<int>>
            {
                new List<int> { 1 },
                new List<int> { 2 },
                new List<int> { 3 }
            };
            // GetRange drops the object-mask name. Exactly three names must remain, or
            // CreateResultMasks throws ArgumentException after the object mask has already been
            // stored. With the default names, pixels valued 2 go to the second entry of
            // s_resultMaskNames.
            AnalysisHelperFunctions.CreateResultMasks(featureResult, resultPixelMappings, resultData, names.GetRange(1, names.Count - 1), metadata);
        }
    }
}
