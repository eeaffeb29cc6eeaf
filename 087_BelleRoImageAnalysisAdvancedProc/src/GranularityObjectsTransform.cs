/*
 * Builds a shared, exported transform that turns a granularity feature result into two masks.
 * CreateDefaultParameterList sets two hidden input image names and the two output mask names.
 * ProcessAndAddResultSegmentationData maps overlapping class groups to those names by position.
 * The first mask gathers class values 1 and 2, the second gathers 2 and 3, so a class-2 pixel
 * lands in both masks. No whole-object mask is made and the cell map is not written.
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
    [Export(typeof(ITransformFunction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class GranularityObjectsTransform : GranularityTransformBase
    {
        /// <summary>
        /// Output names in the order of the two class groups: the first pairs with {1, 2} and the
        /// second with {2, 3}.
        /// </summary>
        private static readonly List<string> s_resultMaskNames = new List<string>
                                                                     {
                                                                         UserStrings.
                                                                             GranularityNucleiDisplayName,
                                                                         UserStrings.
                                                                             GranularityGranulesDisplayName
                                                                     };
        /// <summary>
        /// The base constructor, the properties and the parameter list all receive this value.
        /// </summary>
        private const int _version = 1;

        #region Constructors

        /// <summary>
        /// The identifier string and the version go to the base. Properties then carries this
        /// transform's display name.
        /// </summary>
        public GranularityObjectsTransform() : base("ApplicationModuleObjects.Granularity", _version)
        {
            Properties = new TransformBaseProperties(
                UserStrings.GranularityObjectsTransformDisplayName, _version, false, true, new List<string>(), true,
                false, false, true, false, true);
        }

        #endregion

        #region Processing

        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();

            // The granule image name comes first and the nuclear image name second. This order
            // decides which image fills which named input.
            var inputImageNames = new string[]
                                      {
                                          UserStrings.GranularityGranuleImageName,
                                          UserStrings.GranularityNuclearImageName
                                      };

            //becuase the inputs have names that suggest major and minor roles, we create this inputs and hid them from
            //hte user interface so the image names can remain fixed and intuitive in the algorithm
            var inputNames =
                new MultipleInputImageNames(inputImageNames,
                                            UserStrings.GranularityObjectsTransformDisplayName) { UiIsVisible = false };

            // The two names are the whole output list because there is no object mask entry.
            var outputNames =
    new MultipleOutputMaskNames(s_resultMaskNames, UserStrings.GranularityObjectsTransformDisplayName);

            // Input masks and output images are left empty because this transform only produces
            // the two masks.
            var parameters = new TransformParameters(UserStrings.GranularityObjectsTransformDisplayName,
                                                     UniqueId,
                                                     Version, new GranularityInputParameters(), inputNames,
                                                     new InputMaskNames(), new OutputImageNames(), outputNames);

            return parameters;
        }

        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData,
            PlaneMetadata metadata, Pixels featureResult,
                                                                    Pixels cellMap, StringParameterSuite outputNames)
        {
            
            //need to map classes to results
            //there will be 1 group per result and the order of the groups is the order of the results
            //so we create groups corresponding to the order of the results
            var classList = new List<IList<int>>
                                {
                                    new List<int> {1, 2},
                                    new List<int> {2, 3}
                                };

            // Output names in the order CreateDefaultParameterList built them; there are two by
            // default.
            var outputNameList = outputNames.Cast<ValueParameter<string>>().Select(name => name.GetValue()).ToList();

            // The groups and the names line up by index. Because class 2 is in both groups, a
            // pixel with value 2 is set in both masks, while values 1 and 3 each reach only one
            // mask.
            AnalysisHelperFunctions.CreateResultMasks(featureResult, classList, resultData, outputNameList,
                                                      metadata);
        }

        #endregion
    }
}
