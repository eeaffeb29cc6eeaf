/*
 * Builds the Baseline acquisition-plan step for one fluidics entry, chosen by the index given at
 * creation. CreateStep may first copy a "Reads" count from the creation arguments into the pane's
 * fluidics settings. It then yields a step only when the paradigm's fluidics entry exists, has at
 * least one baseline read, and passes the baseline check. The step's settings, UI and summary are
 * all built around one BaselineSettings object. The creator subscribes to the step's deletion, so
 * deleting the step drops the subscription and zeroes that read count.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using AcquisitionPlanLib;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Fluidics;
using SoftMaxPro.Readers.SettingsViewController;
using LmbAcquisitionPlanManager.Properties;
using LmbAcquisitionPlanManager.Settings;
using LmbAcquisitionPlanManager.SettingsUI;
using LmbAcquisitionPlanManager.SettingsViewModel;

namespace LmbAcquisitionPlanManager
{
    /// <summary>
    /// Creates a baseline step when requested, removes a dependency of
    /// LmbAcquisitionPlanManager on SoftMaxPro
    /// </summary>
    internal class BaselineStepCreator : IStepCreator
    {
        #region Fields
        /// <summary>
        /// Supplies the current settings, the read-type state checked by BaselineIsSupported, and
        /// the change-notification callback handed to the summary and the step settings.
        /// </summary>
        private readonly ISettingsPaneViewModelWrapper mPaneViewModel;
        /// <summary>
        /// Zero-based position in the fluidics settings list; the same index is used both to write
        /// the Reads count and to read the fluidics entry back.
        /// </summary>
        private readonly int mIndex;
        /// <summary>
        /// Replaced on each successful CreateStep; HookEvents and UnHookEvents act on whichever
        /// instance is stored here at the time.
        /// </summary>
        private LmbAcquisitionPlanStepSettings mPlanStepSettings;
        /// <summary>
        /// Kept so the deletion handler can reset NumberOfReads to 0 on the settings created last.
        /// </summary>
        private BaselineSettings mBaselineSettings;
        #endregion

        #region Construction
        /// <summary>
        /// Generates a BaselineStepCreator
        /// </summary>
        internal static IStepCreator Generate(ISettingsPaneViewModelWrapper paneViewModel, int index)
        {
            if (paneViewModel == null)
            {
                throw new ArgumentNullException("paneViewModel");
            }

            return new BaselineStepCreator(paneViewModel,index);
        }

        private BaselineStepCreator(ISettingsPaneViewModelWrapper paneViewModel ,int index)
        {
           mPaneViewModel = paneViewModel;
           mIndex = index;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Creates a step
        /// </summary>
        public IAcquisitionPlanStep CreateStep(IParadigmSettings paradigmSettings, bool viewOnly, AcquisitionPlanStepCreateArgs properties)
        {
            // Reads values are applied only when editing; a view-only request or null arguments
            // leave the fluidics settings untouched.
            if (properties != null && viewOnly == false)
            {
                foreach (IAcquisitionPlanStepProperty property in properties.Properties)
                {
                    // The property name must match exactly. Convert.ToInt32 with the invariant
                    // culture turns "3" into 3 and a null value into 0, and it throws on text that
                    // is not a whole number.
                    if (property.Name == "Reads")
                    {
                        // The count is written to the fluidics entry at mIndex, if there is one.
                        var fluidicsSettings = mPaneViewModel.Settings.Fluidics.Settings.ElementAtOrDefault(mIndex);
                        if (fluidicsSettings != null)
                            fluidicsSettings.NumberOfBaselineReads = Convert.ToInt32(property.ObjectValue, CultureInfo.InvariantCulture);
                    }
                }
            }

            var fluidics =
                StepUtility.GetFluidics(paradigmSettings, mIndex);

            
            // A missing, unsupported or out-of-range fluidics entry, or a read count of 0 or
            // below, means no baseline step; a count of 1 is enough.
            if (fluidics == null || fluidics.NumberOfBaselineReads < 1)
            {
                return null;
            }

            if(BaselineIsSupported() == false)
                return null;
             
            mBaselineSettings = new BaselineSettings(fluidics);

            BaselineSettingsUi baselineSettingsUi = 
                new BaselineSettingsUi(new BaselineSettingsViewModel(mBaselineSettings,mPaneViewModel));

            BasicStepHelpProvider basicStepHelpProvider = 
                new BasicStepHelpProvider(Resources.StepHelp_Baseline);

            // The summary and the plan-step settings below are built on the same BaselineSettings
            // and the same UI instance.
            IStepSummary iStepSummary = 
                DisplayableSettingsStepSummary.Generate(mBaselineSettings, baselineSettingsUi,
                    mPaneViewModel.NotifyPropertyChanged,
                    string.Empty,basicStepHelpProvider);

            mPlanStepSettings = new LmbAcquisitionPlanStepSettings(baselineSettingsUi,
                iStepSummary, mBaselineSettings, mPaneViewModel.NotifyPropertyChanged, false);
            // Subscription must come after the assignment above, because HookEvents dereferences
            // mPlanStepSettings.
            HookEvents();

            return StepUtility.CreateAcquisitionPlanStep(
              IconProvider.GetOtherThanAcqIcon(Resources.Icon_Baseline),
                    Resources.ItemBaseline, null, mPlanStepSettings, null);
        }

        /// <summary>
        /// Supported whenever the method selector is hidden; when it is shown, only a selected read
        /// type named exactly "Kinetic" passes.
        /// </summary>
        private bool BaselineIsSupported()
        {
            if (mPaneViewModel.MethodVisible == false)
            {
                return true;
            }
            if (
                mPaneViewModel.SelectedReadTypeObject.Name != "Kinetic")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates a dummy step
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:AvoidUnusedParameters")]
        public IAcquisitionPlanStep CreateDummyStep(string readModeName, Apex.Extensibility.Interfaces.MeasureTech readMode, string readType, CartridgeTypeObject cartridge)
        { 
            // None of the parameters are read. The placeholder has no UI, no displayable settings
            // and empty summary text, and it is still withheld when the baseline check fails.
            if(BaselineIsSupported() == false)
                return null;

            return StepUtility.CreateAcquisitionPlanStep(
                IconProvider.GetOtherThanAcqIcon(Resources.Icon_Baseline), Resources.ItemBaseline, 
                null,
                new LmbAcquisitionPlanStepSettings(null,
                    NonDisplayableStepSummary.Generate(string.Empty, 
                    string.Empty, null), null, null, false), null);
        }

        private void HookEvents()
        {
            mPlanStepSettings.OnDeleted += PlanStepSettingsOnDeleted;
        }

        private void UnHookEvents()
        {
            mPlanStepSettings.OnDeleted -= PlanStepSettingsOnDeleted;
        }

        private void PlanStepSettingsOnDeleted(object sender, EventArgs e)
        {
            // Unsubscribes first, so later deletions of the same settings do not run this handler
            // again; then the read count is set to 0.
            UnHookEvents();
            mBaselineSettings.NumberOfReads = 0;
        }
        #endregion
    }
}
