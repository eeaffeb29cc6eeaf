/*
 * Builds a shared, exported transform that turns a cell-scoring feature result into three class
 * masks, with no separate whole-object mask. CreateDefaultParameterList sets two hidden input
 * image names and uses the three class mask names directly as outputs.
 * ProcessAndAddResultSegmentationData pairs class values 1, 2 and 3 with those names by position.
 * The name list and the class groups must therefore keep the same length and order. The cell map
 * passed in is not written as a mask here.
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
    public class CellScoringObjectsTransform : CellScoringTransformBase
    {
        /// <summary>
        /// Output mask names in the order of class values 1, 2 and 3. No object mask comes before
        /// them, so output index 0 is already a class mask.
        /// </summary>
        private static readonly List<string> s_resultMaskNames = new List<string>
                                                                     {
                                                                         UserStrings.
                                                                             CellScoringNegativeNucleiDisplayName,
                                                                         UserStrings.
                                                                             CellScoringPositiveNucleiDisplayName,
                                                                         UserStrings.
                                                                             CellScoringPositiveCytoplasmDisplayName
                                                                     };
        /// <summary>
        /// The base constructor, the properties and the parameter list all receive this value.
        /// </summary>
        private const int _version = 1;

        #region Constructors

        /// <summary>
        /// The identifier string and the version go to the base. Properties then carries this
        /// transform's display name and the same version.
        /// </summary>
        public CellScoringObjectsTransform() : base("ApplicationModuleObjects.CellScoring", _version)
        {
            Properties = new TransformBaseProperties(
                UserStrings.CellScoringObjectsTransformDisplayName, _version, false, true, new List<string>(), true,
                false, false, true, false, true);
        }

        #endregion

        #region Processing

        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();

            // The nuclei image name comes first and the marker image name second. This order
            // decides which image fills which named input.
            var inputImageNames = new string[]
                                      {
                                          UserStrings.CellScoringNucleiImageName1,
                                          UserStrings.CellScoringMarkerImageName2
                                      };

            //becuase the inputs have names that suggest major and minor roles, we create this inputs and hid them from
            //hte user interface so the image names can remain fixed and intuitive in the algorithm
            var inputNames =
                new MultipleInputImageNames(inputImageNames,
                                            UserStrings.CellScoringObjectsTransformDisplayName) { UiIsVisible = false };

            // Unlike the transforms that also write an object mask, this one uses the class names
            // as the whole output list.
            var outputNames =
    new MultipleOutputMaskNames(s_resultMaskNames, UserStrings.CellScoringObjectsTransformDisplayName);

            // Combines the input parameters, the hidden input names and the output mask names.
            // Input masks and output images are left empty because this transform only produces
            // masks.
            var parameters = new TransformParameters(UserStrings.CellScoringObjectsTransformDisplayName,
                                                     UniqueId,
                                                     Version, new CellScoringInputParameters(), inputNames,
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
                                    new List<int> {1},
                                    new List<int> {2},
                                    new List<int> {3},
                                };

            // Output names in the order CreateDefaultParameterList built them; there are three by
            // default.
            var outputNameList = outputNames.Cast<ValueParameter<string>>().Select(name => name.GetValue()).ToList();

            // The full list is passed with no offset because there is no object mask name to skip.
            // Group i goes to name i, so class 1 goes to the first name.
            AnalysisHelperFunctions.CreateResultMasks(featureResult, classList, resultData, outputNameList,
                                                      metadata);
            
        }

        #endregion
    }
}
