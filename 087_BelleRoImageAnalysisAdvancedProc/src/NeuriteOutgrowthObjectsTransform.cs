/*
 * Registers the neurite-outgrowth analysis as a shared MEF ITransformFunction with two hidden
 * input images and one output mask. Its processing step stores the feature image itself as the
 * binary cell mask. It does not map values to masks as the other object transforms do, and it
 * ignores the cell map.
 */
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
    public class NeuriteOutgrowthObjectsTransform : NeuriteOutgrowthTransformBase
    {
        private const int _version = 1;

        private static readonly string s_resultMaskName = UserStrings.NeuriteOutgrowthObjectsTransformDisplayName;

        public NeuriteOutgrowthObjectsTransform()
            : base("ApplicationModuleObjects.NeuriteOutgrowth", _version)
        {
            Properties = new TransformBaseProperties(UserStrings.NeuriteOutgrowthObjectsTransformDisplayName, 1, false, true, new List<string>(), true, false, false, true, false, true);
        }

        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();
            var inputImageNames = new MultipleInputImageNames(new[] { UserStrings.NeuriteOutgrowthNeuriteImage, UserStrings.NeuriteOutgrowthNuclearImage }, UserStrings.NeuriteOutgrowthObjectsTransformDisplayName) { UiIsVisible = false };
            // There is only one output name, so only names[0] is read during processing.
            var resultMaskArray = new MultipleOutputMaskNames(new List<string> { s_resultMaskName }, UserStrings.NeuriteOutgrowthObjectsTransformDisplayName);
            var parameters = new TransformParameters(UserStrings.NeuriteOutgrowthObjectsTransformDisplayName, UniqueId, Version, new NeuriteOutgrowthInputParameters(), inputImageNames, new InputMaskNames(), new OutputImageNames(), resultMaskArray, null);
            return parameters;
        }

        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames)
        {
            // The segmentation takes featureResult's size. It is held across the sink call and
            // then released once.
            var moduleResultMask = PlaneSegmentation.Create(featureResult.Width, featureResult.Height);
            moduleResultMask.Hold();
            // featureResult is added as it arrives, with no BinarizeImage step as in
            // AnalysisHelperFunctions.CreateObjectMaskFromCellMap.
            moduleResultMask.AddBinaryCellMask(featureResult);
            var names = outputNames.Cast<ValueParameter<string>>().Select(name => name.GetValue()).ToList();
            resultData.AddResultSegmentationData(names[0], moduleResultMask, metadata);
            moduleResultMask.Release();
        }
    }
}
