/*
 * Builds a shared, exported transform that turns a mitotic-index analysis into one whole-object
 * mask plus two class masks. CreateDefaultParameterList sets two hidden input image names and
 * lists the outputs with the object mask first, then the two class masks.
 * ProcessAndAddResultSegmentationData writes the cell map under the first name. It then splits the
 * feature result by class values 1 and 2 into the remaining names. The class groups and the names
 * after index 0 must stay the same length and order.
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
    public class MitoticIndexObjectsTransform : MitoticIndexTransformBase
    {
        /// <summary>
        /// Name of the whole-object mask; processing writes the cell map under it at index 0.
        /// </summary>
        private static readonly string s_resultObjectMaskName = UserStrings.MitoticIndexObjectsTransformDisplayName;

        /// <summary>
        /// Class mask names. The first pairs with class value 1 and the second with class value 2.
        /// </summary>
        private static readonly List<string> s_resultMaskNames = new List<string>
                                                                     {
                                                                         UserStrings.MitoticIndexInterphaseDisplayName,
                                                                         UserStrings.MitoticIndexMitoticDisplayName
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
        public MitoticIndexObjectsTransform()
            : base("ApplicationModuleObjects.MitoticIndex", _version)
        {
            Properties = new TransformBaseProperties(
                UserStrings.MitoticIndexObjectsTransformDisplayName, _version, false, true, new List<string>(), true, false,
                false, true, false, true);
        }

        #endregion

        #region Processing

        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();

            // The all-nuclei name comes first and the staining image name second. The UI hides
            // these inputs, so the names stay fixed.
            var inputImageNames = new string[]
                                      {
                                          UserStrings.MitoticIndexAllNucleiDisplayName,
                                          UserStrings.MitoticIndexStainingImageName
                                      };

            var inputNames =
                new MultipleInputImageNames(inputImageNames,
                                            UserStrings.MitoticIndexObjectsTransformDisplayName) { UiIsVisible = false };

            // Putting the object mask name first gives three outputs in all: object, then the two
            // class masks.
            var outputNamesList = new List<string> { s_resultObjectMaskName };
            outputNamesList.AddRange(s_resultMaskNames);

            var outputNames =
                new MultipleOutputMaskNames(outputNamesList, UserStrings.MitoticIndexObjectsTransformDisplayName);

            // Input masks and output images are left empty because this transform only produces
            // masks.
            var parameters = new TransformParameters(UserStrings.MitoticIndexObjectsTransformDisplayName,
                                                     UniqueId,
                                                     Version, new MitoticIndexInputParameters(), inputNames,
                                                     new InputMaskNames(), new OutputImageNames(), outputNames);

            return parameters;
        }

        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata, Pixels featureResult, Pixels cellMap, StringParameterSuite outputNames)
        {
            // Turns the output suite into plain strings in the order it was built.
            var outputNameList = outputNames.Cast<ValueParameter<string>>().Select(name => name.GetValue()).ToList();

            // The object mask uses index 0, so the class masks start at index 1.
            AnalysisHelperFunctions.CreateObjectMaskFromCellMap(cellMap, resultData, outputNameList[0], metadata);

            //need to map classes to results
            //there will be 1 group per result and the order of the groups is the order of the results
            //so we create groups corresponding to the order of the classes
            var classList = new List<IList<Int32>>
                                {
                                    new List<Int32> {1},
                                    new List<Int32> {2}
                                };

            // GetRange(1, Count - 1) drops the object mask name. With three names it returns the
            // two class names, which pair with the groups {1} and {2}.
            AnalysisHelperFunctions.CreateResultMasks(featureResult, classList, resultData, outputNameList.GetRange(1, outputNameList.Count -1), metadata);
        }

        #endregion
    }
}
