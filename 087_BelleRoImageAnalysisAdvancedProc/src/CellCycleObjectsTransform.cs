/*
 * Exposes the object-output stage of cell cycle analysis as a shared MEF transform.
 * CreateDefaultParameterList wires three hidden input images and seven output masks: an object
 * mask followed by six phase masks. It also adds enabler links that tie changes in controlling
 * parameters to the items that depend on them. ProcessAndAddResultSegmentationData writes the
 * object mask from the cell map, then one mask per phase level from the feature result. It uses
 * the output names in the same order the defaults set up.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using BelleRo.ImageAnalysis.Core;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Transforms;

namespace BelleRo.ImageAnalysis.AdvancedProcessing
{
    /// <summary>
    /// The Cell Cycle Transform, providing objects
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITransformFunction))]
    public class CellCycleObjectsTransform : CellCycleTransformBase
    {
        #region Constants

        private const int _version = 1;
        /// <summary>
        /// Name of the object mask, which is placed first in the output list; processing therefore
        /// reads it as names[0].
        /// </summary>
        private static readonly string s_resultObjectMaskName = UserStrings.CellCycleObjectsTransformDisplayName;
        private static readonly List<string> s_resultMaskNames = new List<string> 
                {
                    UserStrings.CellCycleObjectsG0G1DisplayName, 
                    UserStrings.CellCycleObjectsSPhaseDisplayName,
                    UserStrings.CellCycleObjectsG2DisplayName,
                    UserStrings.CellCycleObjectsEarlyMDisplayName,
                    UserStrings.CellCycleObjectsLateMDisplayName,
                    UserStrings.CellCycleObjectsApoptoticDisplayName
                };

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CellCycleObjectsTransform class.
        /// </summary>
        public CellCycleObjectsTransform()
            : base("ApplicationModuleObjects.CellCycle", _version)
        {
            Properties = new TransformBaseProperties(UserStrings.CellCycleObjectsTransformDisplayName, _version, false, true, new List<string>(), true, false, false, true, false, true);
        }

        #endregion
        #region Methods

        /// <summary>
        /// Creates the default transform parameter list used when there is no previous record of the transform being used.
        /// </summary>
        /// <returns>
        /// A default transform parameter list.
        /// </returns>
        public override TransformParameters CreateDefaultParameterList()
        {
            base.CreateDefaultParameterList();
            // The order matters: index 1 (mitotic) and index 2 (apoptotic) are referenced below by
            // position when the enablers are attached.
            var sourceImageTypes = new[]
                                       {
                                           UserStrings.CellCycleDnaContentImageName,
                                           UserStrings.CellCycleMitoticImageName,
                                           UserStrings.CellCycleApoptoticImageName
                                       };
            
            var inputMaskNames = new MultipleInputImageNames(sourceImageTypes,
                                                   UserStrings.CellCycleObjectsTransformDisplayName) { UiIsVisible = false };
            // Object mask first, then the six phase names, giving seven outputs in total.
            var resultMaskTypes = new List<string>{s_resultObjectMaskName};
            resultMaskTypes.AddRange(s_resultMaskNames);
            
            var outputImageNames = new MultipleOutputMaskNames(resultMaskTypes, UserStrings.CellCycleObjectsTransformDisplayName);
            var transformParameterList = new CellCycleInputParameters(inputMaskNames);
            var transformParameters = new TransformParameters(UserStrings.CellCycleObjectsTransformDisplayName, UniqueId,
                                            Version,
                                            transformParameterList,
                                            inputMaskNames, new InputMaskNames(),
                                            new OutputImageNames(), outputImageNames);

            // Each call registers a controlling parameter, a dependent item and the handler that
            // links them. The mitotic method is tied to the mitotic image, the apoptotic use flag
            // to the apoptotic image, and the background method to the gray levels.
            transformParameters.AddParameterEnabler(transformParameterList.MitoticMethod,
                                                    inputMaskNames[1],
                                                    CellCycleInputParameters.HandleMitoticMethodChange);
            transformParameters.AddParameterEnabler(transformParameterList.ApoptoticFeature.UseFeature,
                                                    inputMaskNames[2],
                                                    CellCycleInputParameters.HandleApoptoticUseChange);
            transformParameters.AddParameterEnabler(transformParameterList.BackgroundMethodUsed,
                                                    transformParameterList.GrayLevels,
                                                    CellCycleInputParameters.HandleBackgroundMethodChange);
            return transformParameters;
        }

        protected override void ProcessAndAddResultSegmentationData(IDataSink resultData, PlaneMetadata metadata,
                                                                    Pixels featureResult, Pixels cellMap, 
                                                                    StringParameterSuite outputNames)
        {
            // Names come out in stored order, so names[0] is the object mask and names[1] to
            // names[6] are the phase masks. An empty suite makes names[0] throw
            // ArgumentOutOfRangeException.
            var names = (from ValueParameter<string> name in outputNames select name.GetValue()).ToList();
            
            //First, create and save the object mask image
            AnalysisHelperFunctions.CreateObjectMaskFromCellMap(cellMap, resultData, names[0], metadata);
            
            //Finally, create the segmentation mask.
            var range = new List<IList<int>>
            {
                new List<int>{1}, 
                new List<int>{2}, 
                new List<int>{3},
                new List<int>{4}, 
                new List<int>{5},
                new List<int>{6}
            };
            // Level n of featureResult maps to the nth phase mask alone; for example, level 1 goes
            // to the first phase name. GetRange(1, Count - 1) drops the object mask name so that
            // the six remaining names pair with the six level lists.
            AnalysisHelperFunctions.CreateResultMasks(featureResult, range, resultData, names.GetRange(1, names.Count-1) , metadata);
        }
        #endregion
    }
}
