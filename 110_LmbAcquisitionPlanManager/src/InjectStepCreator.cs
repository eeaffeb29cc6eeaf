/*
 * Builds the Inject or SmartInject step for one slot of the fluidics settings list. CreateStep
 * first writes volume, injector number and the smart flag from the create arguments into the
 * pane's slot. It then returns null if fluidics is unsupported, the index is past the list, or the
 * slot is not a used FluidicSettings. Otherwise it numbers the slot and builds a UI, summary and
 * step settings object whose delete event it watches. Deleting the step resets the slot and asks
 * the pane to recompute the absorbance wavelength maximum and bottom-read support.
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
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn;
using static SoftMaxPro.ParadigmPlugIn.Fluidics.FluidicsSettings;

namespace LmbAcquisitionPlanManager
{
    internal class InjectStepCreator : IStepCreator
    {
        private readonly ISettingsPaneViewModelWrapper mPaneViewModel;
        private readonly int mIndex;
        private LmbAcquisitionPlanStepSettings mPlanStepSettings;

        /// <summary>
        /// Slot chosen by the last successful CreateStep. The delete handler resets exactly this
        /// object.
        /// </summary>
        private FluidicSettings mFluidicSettings;

        internal static IStepCreator Generate(ISettingsPaneViewModelWrapper paneViewModel, int index)
        {
            if (paneViewModel == null)
            {
                throw new ArgumentNullException("paneViewModel");
            }

            return new InjectStepCreator(paneViewModel, index);
        }

        private InjectStepCreator(ISettingsPaneViewModelWrapper paneViewModel, int index)
        {
            this.mPaneViewModel = paneViewModel;
            this.mIndex = index;
        }

        public IAcquisitionPlanStep CreateStep(IParadigmSettings paradigmSettings, bool viewOnly, AcquisitionPlanStepCreateArgs properties)
        {
            if (properties != null && !viewOnly)
            {
                foreach (var property in properties.Properties)
                {
                    if (property.Name == "InjectVolume")
                    {
                        // Converted with the invariant culture, so a value such as "12.5" parses
                        // the same everywhere.
                        this.mPaneViewModel.Settings.Fluidics.Settings.ElementAt(this.mIndex).InjectVolume = Convert.ToDouble(property.ObjectValue, CultureInfo.InvariantCulture);
                    }

                    if (property.Name == "InjectorNumber")
                    {
                        this.mPaneViewModel.Settings.Fluidics.Settings.ElementAt(this.mIndex).InjectorNumber = Convert.ToInt32(property.ObjectValue, CultureInfo.InvariantCulture);
                    }

                    // The mere presence of "SmartInject" turns smart shake on, and its value is
                    // ignored. Leaving it out never turns the flag off.
                    if (property.Name == "SmartInject")
                    {
                        this.mPaneViewModel.Settings.Fluidics.Settings.ElementAt(this.mIndex).Shake.IsSmartShakeSelected = true;
                    }
                }
            }

            if (paradigmSettings.Fluidics == null || !paradigmSettings.Fluidics.IsSupported)
            {
                return null;
            }

            // Count() enumerates the settings. An index equal to the count or larger gives no
            // step, for example index 3 with three slots. A negative index passes this check, and
            // ElementAt then throws.
            if (this.mIndex >= paradigmSettings.Fluidics.Settings.Count())
            {
                return null;
            }

            if (!viewOnly && !this.mPaneViewModel.MethodVisible)
            {
                this.mPaneViewModel.MethodVisible = false;
            }

            // The as-cast turns any other implementation into null, which leads to no step.
            this.mFluidicSettings = paradigmSettings.Fluidics.Settings.ElementAt(this.mIndex) as FluidicSettings;
            if (this.mFluidicSettings == null || !this.mFluidicSettings.IsUsed)
            {
                return null;
            }

            // Records the slot's position. The delete handler sets it back to -1.
            this.mFluidicSettings.SequenceNumber = this.mIndex;

            // This one flag picks the icon, the summary header and the step name ("SmartInject" or
            // "Inject").
            var isSmartInject = this.mFluidicSettings.Shake.IsSmartShakeSelected;
            var stepIcon = IconProvider.GetOtherThanAcqIcon(isSmartInject ? Resources.Icon_SmartInject : Resources.Icon_Inject);
            var injectSettingsUi = new InjectSettingsUi(new InjectSettingsViewModel(this.mFluidicSettings, this.mPaneViewModel));

            // Help text comes through the pane's resource lookup rather than the local Resources
            // class.
            var stepHelpProvider = new BasicStepHelpProvider(this.mPaneViewModel.GetTextFromResource("StepHelp_Inject"));
            var settingsSummary = DisplayableSettingsStepSummary.Generate(this.mFluidicSettings, injectSettingsUi, this.mPaneViewModel.NotifyPropertyChanged, isSmartInject ? Resources.Header_SmartInjectorSettings : Resources.Header_InjectorSettings, stepHelpProvider);

            // Recomputed once the slot is numbered, and again on delete after the slot is reset.
            this.mPaneViewModel.SetAbsWavelengthMaximum();

            this.mPlanStepSettings = new LmbAcquisitionPlanStepSettings(injectSettingsUi, settingsSummary, mFluidicSettings, this.mPaneViewModel.NotifyPropertyChanged);

            this.HookEvents();

            return StepUtility.CreateAcquisitionPlanStep(stepIcon, isSmartInject ? "SmartInject" : "Inject", null, this.mPlanStepSettings, null);
        }

        /// <summary>
        /// Gives no placeholder when the pane's fluidics are unsupported. The given step name is
        /// used as both name fields.
        /// </summary>
        public IAcquisitionPlanStep CreateDummyStep(string stepName, MeasureTech readMode, string readType, CartridgeTypeObject cartridge)
        {
            if (!this.mPaneViewModel.Settings.Fluidics.IsSupported)
            {
                return null;
            }

            return StepUtility.CreateAcquisitionPlanStep(Resources.Icon_Inject, stepName, stepName, new LmbAcquisitionPlanStepSettings(null, NonDisplayableStepSummary.Generate(string.Empty), null, null), null);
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
            this.UnHookEvents();
            // Volume, sequence number and smart flag are reset before the pane recomputes, so the
            // recomputation sees the slot as cleared.
            this.mFluidicSettings.InjectVolume = 0;
            this.mFluidicSettings.SequenceNumber = -1;
            this.mFluidicSettings.Shake.IsSmartShakeSelected = false; 
            this.mPaneViewModel.SetAbsWavelengthMaximum();
            
            // Bottom-read support is refreshed only when the pane has settings and their
            // sensitivity settings are LmbSensitivitySettings; otherwise the handler stops here.
            LmbSensitivitySettings lmbSensitivitySettings = this.mPaneViewModel.Settings != null ? this.mPaneViewModel.Settings.SensitivitySettings as LmbSensitivitySettings : null;

            if (lmbSensitivitySettings == null)
            {
                return;
            }

            lmbSensitivitySettings.IsReadFromBottomSupported = this.mPaneViewModel.CanReadFromBottom();
        }
        
    }
}
