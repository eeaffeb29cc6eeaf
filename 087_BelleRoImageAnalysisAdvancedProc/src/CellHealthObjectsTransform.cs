/*
 * Builds a shared, exported transform that turns a cell-health analysis into one whole-object mask
 * and four per-class masks. CreateDefaultParameterList sets three input image names, hidden from
 * the UI. It then builds the output mask names with the object mask first and the four class masks
 * after it. ProcessAndAddResultSegmentationData relies on that order: it writes the cell map under
 * the first name, then splits the feature result by class values 1 to 4 into the remaining four
 * names. Changing the order or length of either list without the other misaligns names and masks.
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
    public class CellHealthObjectsTransform : CellHealthTransformBase
    {
        /// <summary>
        /// Name of the whole-object mask. It becomes the first output name, so processing finds it
        /// at index 0.
        /// </summary>
        private static readonly string s_resultObjectMaskName = UserStrings.CellHealthObjectsTransformDisplayName;

        /// <summary>
        /// Per-class mask names. Their order must match class values 1, 2, 3 and 4 in
        /// ProcessAndAddResultSegmentationData, so the first name receives class 1.
        /// </summary>
        private static readonly List<string> s_resultMaskNames = new List<string>
                                                                     {
                                                                         UserStrings.CellHealthObjectsViableDisplayName,
                                                                         UserStrings.CellHealthObjectsEarlyApoptoticDisplayName,
                                                                         UserStrings.CellHealthObjectsLateApoptoticDisplayName,
                                                                         UserStrings.CellHealthObjectsNecroticDisplayName
                                                                     };

        /// <summary>
        /// The base constructor, the properties and the parameter list all receive this value, so
        /// they stay in step.
        /// </summary>
        private const int _version = 1;

        #region Constructors

        /// <summary>
        /// The identifier string and the version go to the base. Properties is then set with this
        /// transform's display name and the same version.
        /// </summary>
        public CellHealthObjectsTransform() : base("ApplicationModuleObjects.CellHealth", _version)
        {
            Properties = new TransformBaseProperties(
                UserStrings.CellHealthObjectsTransformDisplayName, _version, false, true, new List<string>(), true,
                false, false, true, false, true);
        }

        #endregion

        #region Processing

        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();

            // Input image names in a fixed order. The UI hides them, so this array is the only
            // place they are set.
            var inputImageNames = new string[]
                                      {
                                          UserStrings.CellHealthAllNucleiImageName,
                                          UserStrings.CellHealthApoptoticImageName,
                                          UserStrings.CellHealthDeadImageName
                                      };

            var inputNames =
                new MultipleInputImageNames(inputImageNames,
                                            UserStrings.CellHealthObjectsTransformDisplayName) {UiIsVisible = false};

            // Putting the object mask name first makes index 0 the object mask. The four class
            // names follow, giving five names in all.
            var outputNamesList = new List<string> {s_resultObjectMaskName};
            outputNamesList.AddRange(s_resultMaskNames);

            var outputNames =
                new MultipleOutputMaskNames(outputNamesList, UserStrings.CellHealthObjectsTransformDisplayName);

            var parameters = new TransformParameters(UserStrings.CellHealthObjectsTransformDisplayName,
                                                     UniqueId,
                                                     Version, new CellHealthInputParameters(), inputNames,
                                                     new InputMaskNames(), new OutputImageNames(), outputNames);

            return parameters;
        }

        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, Pixels featureResult,
                                                                    Pixels cellMap, StringParameterSuite outputNames)
        {
            // Turns the output parameter suite into plain strings, in the order
            // CreateDefaultParameterList built them.
            var outputNameList = outputNames.Cast<ValueParameter<string>>().Select(name => name.GetValue()).ToList();

            // Index 0 is the object mask name; the class masks use the names after it.
            AnalysisHelperFunctions.CreateObjectMaskFromCellMap(cellMap, resultData, outputNameList[0], metadata);

            //need to map classes to results
            //there will be 1 group per result and the order of the groups is the order of the results
            //so we create groups corresponding to the order of the classes
            var classList = new List<IList<int>>
                                {
                                    new List<int> {1},
                                    new List<int> {2},
                                    new List<int> {3},
                                    new List<int> {4}
                                };

            // GetRange(1, Count - 1) skips the object mask name. With five names it returns the
            // four class names, which pair in order with the groups {1}, {2}, {3} and {4}.
            AnalysisHelperFunctions.CreateResultMasks(featureResult, classList, resultData, outputNameList.GetRange(1, outputNameList.Count -1), metadata);
        }

        #endregion
    }
}
