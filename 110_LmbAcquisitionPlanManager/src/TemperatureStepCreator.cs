/*
 * Builds temperature steps, each with a new standalone temperature setting at its 37 degree
 * default rather than one read from the paradigm settings. Each step also gets its UI, a summary
 * with fixed help text, and plan-step settings. The fields hold only the objects from the latest
 * CreateStep, and the delete handling sets that temperature to 0.
 */
using System;
using AcquisitionPlanLib;
using Apex.Extensibility.Interfaces;
using LmbAcquisitionPlanManager.Properties;
using LmbAcquisitionPlanManager.Settings;
using LmbAcquisitionPlanManager.SettingsUI;
using LmbAcquisitionPlanManager.SettingsViewModel;
using SoftMaxPro.ParadigmPlugIn;

namespace LmbAcquisitionPlanManager
{
    internal class TemperatureStepCreator : IStepCreator
    {
        private readonly ISettingsPaneViewModelWrapper mPaneViewModel;
        private LmbAcquisitionPlanStepSettings mPlanStepSettings;

        private TemperaturSettings mTemperatureSettings;
        internal static IStepCreator Generate(ISettingsPaneViewModelWrapper paneViewModel)
        {
            if (paneViewModel == null)
            {
                throw new ArgumentNullException("paneViewModel");
            }

            return new TemperatureStepCreator(paneViewModel);
        }

        private TemperatureStepCreator(ISettingsPaneViewModelWrapper paneViewModel)
        {
            mPaneViewModel = paneViewModel;
        }
        
        public IAcquisitionPlanStep CreateStep(IParadigmSettings paradigmSettings, bool viewOnly, AcquisitionPlanStepCreateArgs properties)
        {
            var icon = IconProvider.GetOtherThanAcqIcon(Resources.Icon_Incubator);
            // The delete handler reads these fields, so it acts on whichever objects the most
            // recent call stored.
            mTemperatureSettings = new TemperaturSettings();                     
            var userInterface = new TemperatureSettingsUi(new TemperatureSettingsViewModel(mTemperatureSettings, mPaneViewModel));
            // No help id is given, so external help is not available for this step.
            var helpProvider = new BasicStepHelpProvider(Resources.StepHelp_SetTemperature);
            var stepSummary = DisplayableSettingsStepSummary.Generate(mTemperatureSettings, userInterface, mPaneViewModel.NotifyPropertyChanged, string.Empty, helpProvider);
            mPlanStepSettings = new LmbAcquisitionPlanStepSettings(userInterface, stepSummary, mTemperatureSettings, mPaneViewModel.NotifyPropertyChanged, false);
            mPlanStepSettings.OnDeleted += PlanStepSettingsOnDeleted;
            return StepUtility.CreateAcquisitionPlanStep(icon, Resources.Temperature, Resources.ToolTipTemperature, mPlanStepSettings);
        }
        
        /// <summary>
        /// Placeholder step using the delay icon with the temperature name and tooltip, with no UI,
        /// empty summary text and no setting; its arguments are unused.
        /// </summary>
        public IAcquisitionPlanStep CreateDummyStep(string readModeName, MeasureTech readMode, string readType, CartridgeTypeObject cartridge)
        {
            return StepUtility.CreateAcquisitionPlanStep(IconProvider.GetOtherThanAcqIcon(Resources.Icon_Delay), Resources.Temperature, Resources.ToolTipTemperature,
                 new LmbAcquisitionPlanStepSettings(null, NonDisplayableStepSummary.Generate(string.Empty, string.Empty), null, null, false));
        }

        /// <summary>
        /// Sets the stored temperature to 0, below the 37 degree default a fresh setting starts
        /// with.
        /// </summary>
        private void PlanStepSettingsOnDeleted(object sender, EventArgs e)
        {
            mPlanStepSettings.OnDeleted -= PlanStepSettingsOnDeleted;
            mTemperatureSettings.Temperature = 0;
        }
    }
}
