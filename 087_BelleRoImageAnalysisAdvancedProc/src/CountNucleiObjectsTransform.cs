/*
 * Builds a shared, exported transform that outputs the nucleus-count segmentation as a single
 * whole-object mask. CreateDefaultParameterList declares one hidden input image name and one
 * output mask name. ProcessAndAddResultSegmentationData writes the cell map under that name and
 * does not read the feature result, so no class masks are produced.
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
    public class CountNucleiObjectsTransform : CountNucleiTransformBase
    {
        /// <summary>
        /// The only output mask name; processing reads it back as index 0.
        /// </summary>
        private static readonly string s_resultMaskName = UserStrings.CountNucleiObjectsTransformDisplayName;

        /// <summary>
        /// The base constructor, the properties and the parameter list all receive this value.
        /// </summary>
        private const int _version = 1;

        #region Constructors

        /// <summary>
        /// The identifier string and the version go to the base. Properties then carries this
        /// transform's display name.
        /// </summary>
        public CountNucleiObjectsTransform() : base("ApplicationModuleObjects.CountNuclei", _version)
        {
            Properties = new TransformBaseProperties(
                UserStrings.CountNucleiObjectsTransformDisplayName, _version, false, true, new List<string>(), true,
                false, false, true, false, true);
        }

        #endregion

        #region Processing

        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();

            //becuase the inputs have names that suggest major and minor roles, we create this inputs and hid them from
            //hte user interface so the image names can remain fixed and intuitive in the algorithm
            var inputNames =
                new SingleInputImageName(UserStrings.CountNucleiTransformDisplayName) {UiIsVisible = false};

            // MultipleOutputMaskNames takes a list, so the single name is wrapped in a one-element
            // list.
            var outputNamesList = new List<string> {s_resultMaskName};

            var outputNames =
                new MultipleOutputMaskNames(outputNamesList, UserStrings.CountNucleiObjectsTransformDisplayName);

            // Input masks and output images are left empty because the only output is the mask
            // named above.
            var parameters = new TransformParameters(UserStrings.CountNucleiObjectsTransformDisplayName,
                                                     UniqueId,
                                                     Version, new CountNucleiInputParameters(), inputNames,
                                                     new InputMaskNames(), new OutputImageNames(), outputNames);

            return parameters;
        }

        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata,
                                                                    Pixels featureResult, Pixels cellMap,
                                                                    StringParameterSuite outputNames)
        {
            // Turns the output suite into plain strings in the order it was built.
            var outputNameList = outputNames.Cast<ValueParameter<string>>().Select(name => name.GetValue()).ToList();

            // Only the first output name is used, and only the cell map is written. Any further
            // names in the suite would get no mask.
            AnalysisHelperFunctions.CreateObjectMaskFromCellMap(cellMap, resultData, outputNameList[0], metadata);
        }

        #endregion
    }
}
