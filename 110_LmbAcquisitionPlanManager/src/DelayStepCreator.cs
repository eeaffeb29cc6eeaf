/*
 * Builds the plan step for a delay at one slot of the fluidics settings list. CreateStep first
 * copies any "Duration" property from the create arguments into that slot of the pane's settings.
 * It then reads the slot from paradigmSettings, sets a zero delay to 2 when editing, and wraps it
 * in DelaySettings, a settings UI and a summary. The resulting step settings object is watched for
 * deletion, and deleting it zeroes the delay's duration.
 */
using System;
using System.Globalization;
using System.Linq;
using AcquisitionPlanLib;
using Apex.Extensibility.Interfaces;
using LmbAcquisitionPlanManager.Properties;
using LmbAcquisitionPlanManager.Settings;
using LmbAcquisitionPlanManager.SettingsUI;
using LmbAcquisitionPlanManager.SettingsViewModel;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Fluidics;

namespace LmbAcquisitionPlanManager
{
    internal class DelayStepCreator : IStepCreator
    {
        private readonly ISettingsPaneViewModelWrapper mPaneViewModel;
        /// <summary>
        /// Position in the fluidics settings list; ElementAt throws for an index outside the list
        /// when properties are applied.
        /// </summary>
        private readonly int mIndex;
        /// <summary>
        /// Set by CreateStep and used by the delete handler, so it is null until a step has been
        /// built.
        /// </summary>
        private LmbAcquisitionPlanStepSettings mPlanStepSettings;
        private  DelaySettings mDelaySettings;

        /// <summary>
        /// Only the view model is checked here; the index is not range-checked until CreateStep
        /// uses it.
        /// </summary>
        internal static IStepCreator Generate(ISettingsPaneViewModelWrapper paneViewModel, int index)
        {
            if(paneViewModel == null)
            {
                throw new ArgumentNullException("paneViewModel");
            }

            return new DelayStepCreator(paneViewModel, index);
        }

        private DelayStepCreator(ISettingsPaneViewModelWrapper paneViewModel, int index)
        {
            this.mPaneViewModel = paneViewModel;
            this.mIndex = index;
        }

        public IAcquisitionPlanStep CreateStep(IParadigmSettings paradigmSettings, bool viewOnly, AcquisitionPlanStepCreateArgs properties)
        {
            if (properties != null && !viewOnly)
            {
                // Properties with other names are ignored. If "Duration" appears twice, the last
                // value wins. The invariant culture makes "1.5" parse the same on every locale.
                foreach (var property in properties.Properties)
                {
                    if (property.Name == "Duration")
                    {
                        this.mPaneViewModel.Settings.Fluidics.Settings.ElementAt(this.mIndex).DelayTime = Convert.ToDouble(property.ObjectValue, CultureInfo.InvariantCulture);
                    }
                }
            }

            // Null here means the slot has no delay to show, so no step is produced.
            var fluidicSettings = StepUtility.GetFluidics(paradigmSettings, this.mIndex);
            if (fluidicSettings == null)
            {
                return null;
            }

            // An unset (zero) delay gets a default of 2 only when editing. In view-only mode the
            // zero is kept, and the check below drops the step.
            if (!viewOnly && Math.Abs(fluidicSettings.DelayTime) < Double.Epsilon)
            {
                fluidicSettings.DelayTime = 2;
            }

            this.mDelaySettings = new DelaySettings(fluidicSettings);
            // A zero duration, for example after the delete handler has run, yields no step.
            if (Math.Abs(this.mDelaySettings.Duration) < Double.Epsilon)
            {
                return null;
            }

            var delaySettingsUi = new DelaySettingsUi(new DelaySettingsViewModel(this.mDelaySettings, this.mPaneViewModel));

            var stepHelpProvider = new BasicStepHelpProvider(Resources.StepHelp_Delay);

            var settingsSummary = DisplayableSettingsStepSummary.Generate(this.mDelaySettings, delaySettingsUi, this.mPaneViewModel.NotifyPropertyChanged, string.Empty, stepHelpProvider);

            this.mPlanStepSettings = new LmbAcquisitionPlanStepSettings(delaySettingsUi, settingsSummary, this.mDelaySettings, this.mPaneViewModel.NotifyPropertyChanged);
            // Subscribes only after mPlanStepSettings is assigned, because the handler works on
            // that object.
            this.HookEvents();
            return StepUtility.CreateAcquisitionPlanStep(IconProvider.GetOtherThanAcqIcon(Resources.Icon_Delay), Resources.DelayTime, null, this.mPlanStepSettings, null);
        }
        /// <summary>
        /// The arguments are ignored; the placeholder has no UI, no settings and empty summary
        /// texts.
        /// </summary>
        public IAcquisitionPlanStep CreateDummyStep(string readModeName, MeasureTech readMode, string readType, CartridgeTypeObject cartridge)
        {
            return StepUtility.CreateAcquisitionPlanStep(IconProvider.GetOtherThanAcqIcon(Resources.Icon_Delay), Resources.DelayTime, null, new LmbAcquisitionPlanStepSettings(null, NonDisplayableStepSummary.Generate(string.Empty, string.Empty, null), null, null), null);
        }

        private void HookEvents()
        {
            this.mPlanStepSettings.OnDeleted += this.PlanStepSettingsOnDeleted;
        }

        private void UnHookEvents()
        {
            this.mPlanStepSettings.OnDeleted -= this.PlanStepSettingsOnDeleted;
        }

        private void PlanStepSettingsOnDeleted(object sender, EventArgs e)
        {
            // Unsubscribes before resetting, so this handler runs once per subscription.
            this.UnHookEvents();
            this.mDelaySettings.Duration = 0;
        }
    }
}
