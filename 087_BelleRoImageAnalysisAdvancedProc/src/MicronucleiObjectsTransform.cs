/*
 * Builds a shared, exported transform that splits a micronuclei analysis into ten class masks
 * taken from two result images. CreateDefaultParameterList sets five hidden input image names and
 * ten output names. ProcessAndAddResultSegmentationData cuts the output names into two consecutive
 * ranges. The first seven names get the single-value groups 1 to 7 from the overlay result. The
 * last three get probe groups from the feature result, where value 10 joins both probe masks and
 * also has its own mask. The two count constants, the name list and the class groups must stay in
 * step.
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
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MicronucleiObjectsTransform : MicronucleiTransformBase
    {
        /// <summary>
        /// Ten names. The first seven match classification group one, values 1 to 7; the last three
        /// match the probe groups with values 8 to 10.
        /// </summary>
        private static readonly List<string> s_resultMaskNames = new List<string>
                                                                     {
                                                                         UserStrings.
                                                                             MicronucleiMononucleatedDisplayName,
                                                                         UserStrings.
                                                                             MicronucleiBinucleatedDisplayName,
                                                                         UserStrings.
                                                                             MicronucleiMultinucleatedDisplayName,
                                                                         UserStrings.MicronucleiMitoticDisplayName,
                                                                         UserStrings.MicronucleiMicronucleiDisplayName,
                                                                         UserStrings.MicronucleiApoptoticDisplayName,
                                                                         UserStrings.MicronucleiNecroticDisplayName,
                                                                         UserStrings.MicronucleiProbeADisplayName,
                                                                         UserStrings.MicronucleiProbeBDisplayName,
                                                                         UserStrings.MicronucleiProbeABDisplayName
                                                                     };

        /// <summary>
        /// The base constructor, the properties and the parameter list all receive this value.
        /// </summary>
        private const int _version = 1;
        /// <summary>
        /// Size of the first name range, so GetRange(0, 7) takes names 0 to 6.
        /// </summary>
        private const int _classificationGroup1Count = 7; //mononucleated, bi, multi, mitotic, micro, apoptotic, nec
        /// <summary>
        /// Size of the second range, which starts right after the first. GetRange(7, 3) takes names
        /// 7 to 9, which together with the first range covers all ten.
        /// </summary>
        private const int _classificationGroup2Count = 3;

        #region Constructors

        /// <summary>
        /// The identifier string and the version go to the base. Properties then carries this
        /// transform's display name.
        /// </summary>
        public MicronucleiObjectsTransform() : base("ApplicationModuleObjects.Micronuclei", _version)
        {
            Properties = new TransformBaseProperties(
                UserStrings.MicronucleiObjectsTransformDisplayName, _version, false, true, new List<string>(), true,
                false, false, true, false, true);
        }

        #endregion

        #region Processing

        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();

            // Five input image names in a fixed order. The trailing comma is valid C# and adds no
            // entry.
            var inputImageNames = new string[]
                                      {
                                          UserStrings.MicronucleiNuclearImageName,
                                          UserStrings.MicronucleiApoptoticImageName,
                                          UserStrings.MicronucleiNecroticImageName,
                                          UserStrings.MicronucleiProbeAImageName,
                                          UserStrings.MicronucleiProbeBImageName,
                                      };

            var inputNames =
                new MultipleInputImageNames(inputImageNames,
                                            UserStrings.MicronucleiObjectsTransformDisplayName) { UiIsVisible = false };

            // The ten names are used as the whole output list because there is no object mask
            // entry.
            var outputNames =
                new MultipleOutputMaskNames(s_resultMaskNames, UserStrings.MicronucleiObjectsTransformDisplayName);

            // Input masks and output images are left empty because this transform only produces
            // masks.
            var parameters = new TransformParameters(UserStrings.MicronucleiObjectsTransformDisplayName,
                                                     UniqueId,
                                                     Version, new MicronucleiInputParameters(), inputNames,
                                                     new InputMaskNames(), new OutputImageNames(), outputNames);

            return parameters;
        }

        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata,
                                                                    Pixels featureResult, Pixels overlayResult,
                                                                    Pixels cellMap,
                                                                    StringParameterSuite outputNames)
        {
            //need to map classes to results
            //there will be 1 group per result and the order of the groups is the order of the results
            //so we create groups corresponding to the order of the classes

            //First group is the same for both classification methodologies (mutually exclusive)
            var classList = new List<IList<Int32>>
                                {
                                    new List<Int32> {1}, //mononucleated
                                    new List<Int32> {2}, //binucleated
                                    new List<Int32> {3}, //multinucleated
                                    new List<Int32> {4}, //mitotic
                                    new List<Int32> {5}, //micronuclei
                                    new List<Int32> {6}, //apoptotic
                                    new List<Int32> {7}, //necrotic
                                };
            // Ten output names in the order CreateDefaultParameterList built them.
            var outputNameList = outputNames.Cast<ValueParameter<string>>().Select(name => name.GetValue()).ToList();

            // Names 0 to 6, one for each of the seven single-value groups above.
            var subOutputNames = outputNameList.GetRange(0, _classificationGroup1Count);
            // The first group reads overlayResult, not featureResult. Each of the seven masks gets
            // exactly one class value, so they do not overlap.
            AnalysisHelperFunctions.CreateResultMasks(overlayResult, classList, resultData, subOutputNames,
                                                      metadata);

            //Second group may be mutually exclusive or not
            classList = new List<IList<Int32>>
                            {
                                new List<Int32> {8, 10}, //probeA (+ AB)
                                new List<Int32> {9, 10}, //probeB (+ AB)
                                new List<Int32> {10}, //probe AB
                            };

            // Reuses the variable for names 7, 8 and 9, which pair with the probe groups in order.
            subOutputNames = outputNameList.GetRange(_classificationGroup1Count, _classificationGroup2Count);

            // The probe groups read featureResult. A pixel of value 10 appears in all three probe
            // masks, value 8 only in the first, and value 9 only in the second.
            AnalysisHelperFunctions.CreateResultMasks(featureResult, classList, resultData, subOutputNames,
                                                      metadata);
        }

        #endregion
    }
}
