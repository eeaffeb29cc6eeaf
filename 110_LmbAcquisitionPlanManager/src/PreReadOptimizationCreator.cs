using System;
using AcquisitionPlanLib;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.ParadigmPlugIn;
using Properties = LmbAcquisitionPlanManager.Properties;

namespace LmbAcquisitionPlanManager
{
    /// <summary>
    /// When the 'Optimization' check-box in the 'More Settings' panel is checked, these steps are added to the acquisition plan.
    /// If it is not checked, the plan has no optimization steps.  This is because lp_pre_read_optimization is run in LMF if the
    /// settings ask for optimization. Since the LMF version will only ever have 1-random-access entry without ReadBetweenLabwares, this
    /// step will always occur first if it does occur and will allow us to 'bring-forward' a read without having to resort to writing
    /// plugin-specific hack into the base class of the step manager to allow us to do that.  Make it clear to the user that the plugin is expecting
    /// this step to be first, by adding it to the plan.
    /// </summary>
    internal class PreReadOptimizationCreator :  IStepCreator
    {
        private readonly ISettingsPaneViewModelWrapper mPaneViewModel;

        internal static IStepCreator Generate(ISettingsPaneViewModelWrapper paneViewModel)
        {
            if (paneViewModel == null)
            {
                throw new ArgumentNullException(@"paneViewModel");
            }

            return new PreReadOptimizationCreator(paneViewModel);
        }

        private PreReadOptimizationCreator(ISettingsPaneViewModelWrapper paneViewModel)
        {
            mPaneViewModel = paneViewModel;
        }

        public IAcquisitionPlanStep CreateStep(IParadigmSettings paradigmSettings, bool viewOnly, AcquisitionPlanStepCreateArgs properties)
        {
            // In edit mode the optimizer flag is forced on, so this step always appears; in
            // view-only mode the flag stored in the settings decides.
            if (!viewOnly)
            {
                //no settings panel, and 'LMF' will run optimizer pre-read: to show user we need to show this step...
                mPaneViewModel.ShowOptimizerInfo = true;
            }

            if (!mPaneViewModel.ShowOptimizerInfo)
            {
                return null;
            }

            mPlanStepSettings = new LmbAcquisitionPlanStepSettings(null, (NonDisplayableStepSummary.Generate(Properties.Resources.DisplayNameOptimization, Properties.Resources.Header_Optimization, new BasicStepHelpProvider(Properties.Resources.StepHelp_PreRead)))); 
            // Deleting the step clears the optimizer flag, so the plan and More Settings stay
            // consistent.
            mPlanStepSettings.OnDeleted += PlanStepSettingsOnDeleted;
            return StepUtility.CreateAcquisitionPlanStep(Properties.Resources.Icon_PlateOptimizer, Properties.Resources.ItemOptimization, null, mPlanStepSettings);
        }

        //placeholders in AcquisitionPlanLib.IStepManager.cs::UpdatePostDeleteAllLabelsAndCyclesAll
        //and in overload in class up the hierarchy UpdatePostDeleteAllLabelsAndCycles

        public IAcquisitionPlanStep CreateDummyStep(string readModeName, MeasureTech readMode, string readType, CartridgeTypeObject cartridge)
        {
            // A placeholder step with an empty summary; its arguments are ignored, and no delete
            // handler is attached, so deleting it leaves the flag unchanged.
            return StepUtility.CreateAcquisitionPlanStep(Properties.Resources.Icon_PlateOptimizer, Properties.Resources.ItemOptimization, null, new LmbAcquisitionPlanStepSettings(null, NonDisplayableStepSummary.Generate(string.Empty)));
        }

        private LmbAcquisitionPlanStepSettings mPlanStepSettings;

        private void PlanStepSettingsOnDeleted(object sender, EventArgs e)
        {
            // Unsubscribes first, so the handler runs only once per created step.
            mPlanStepSettings.OnDeleted -= PlanStepSettingsOnDeleted;
            mPaneViewModel.ShowOptimizerInfo = false;
        }
    }
}
