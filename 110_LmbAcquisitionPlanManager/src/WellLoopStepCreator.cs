/*
 * Creates the start or end marker step of a per-well iteration. CreateStep continues only if
 * IsWellModeAllowed passes and the create arguments name a start or end well icon. In edit mode it
 * first switches the pane to Well read order, then requires paradigmSettings to report Well order.
 * The step's icon and name come from the arguments, while its iteration start or end flags come
 * from the constructor's isStart. Deleting the step unsubscribes and switches the pane back to
 * Plate order.
 */
using System;
using Apex.Extensibility.Interfaces;
using AcquisitionPlanLib;
using LmbAcquisitionPlanManager.Properties;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;

namespace LmbAcquisitionPlanManager
{
    internal class WellLoopStepCreator : IStepCreator
    {
        private readonly ISettingsPaneViewModelWrapper mPaneViewModel;
        /// <summary>
        /// Fixed per instance. It decides IsIterationStart, IsIterationEnd and the help text, but
        /// not the icon, which GetIconName takes from the arguments.
        /// </summary>
        private readonly bool isStart;
        private LmbAcquisitionPlanStepSettings mPlanStepSettings;

        internal static IStepCreator Generate(ISettingsPaneViewModelWrapper paneViewModel, bool isStart)
        {
            if(paneViewModel == null)
            {
                throw new ArgumentNullException("paneViewModel");
            }

            return new WellLoopStepCreator(paneViewModel, isStart);
        }

        private WellLoopStepCreator(ISettingsPaneViewModelWrapper paneViewModel, bool isStart)
        {
            this.mPaneViewModel = paneViewModel;
            this.isStart = isStart;
        }

        public IAcquisitionPlanStep CreateStep(IParadigmSettings paradigmSettings, bool viewOnly, AcquisitionPlanStepCreateArgs properties)
        {
            if (!IsWellModeAllowed(this.mPaneViewModel))
            {
                return null;
            }

            // Null arguments or an unreadable IsStart property give an empty name, and therefore
            // no step.
            var iconName = this.GetIconName(properties);
            if (string.IsNullOrEmpty(iconName))
            {
                return null;
            }

            if (!viewOnly)
            {
                // In view-only mode the pane's order is left unchanged, so the check below depends
                // on the order that already exists.
                this.mPaneViewModel.SetReadOrder(ProcModes.Well);
            }

            // The read order is compared as text with the enum name of ProcModes.Well.
            if (!StepUtility.GetReadOrder(paradigmSettings).Equals(ProcModes.Well.ToString()))
            {
                return null;
            }

            this.mPlanStepSettings = new LmbAcquisitionPlanStepSettings(null, NonDisplayableStepSummary.Generate(StepUtility.GetDisplayName(iconName), StepUtility.GetHeaderName(iconName), this.GetHelpProvider()), null, null, false);
            // Subscribes to this settings object so that deleting it restores Plate order.
            this.mPlanStepSettings.OnDeleted += this.PlanStepSettingsOnDeleted;

            var step = StepUtility.CreateAcquisitionPlanStep(iconName, iconName, null, this.mPlanStepSettings, null);
            step.IsIterationStart = isStart;
            step.IsIterationEnd = !isStart;

            return step;
        }

        public IAcquisitionPlanStep CreateDummyStep(string stepName, MeasureTech readMode, string readType, CartridgeTypeObject cartridge)
        {
            // Always uses the start-well icon, whatever stepName is; stepName only sets the
            // display and header text.
            return StepUtility.CreateAcquisitionPlanStep(Resources.Icon_StartWell, stepName, stepName, new LmbAcquisitionPlanStepSettings(null, NonDisplayableStepSummary.Generate(StepUtility.GetDisplayName(stepName), StepUtility.GetHeaderName(stepName), null), null, null, false), null);
        }

        private BasicStepHelpProvider GetHelpProvider()
        {
            return new BasicStepHelpProvider(this.isStart ? Resources.StepHelp_WellLoop_Start : Resources.StepHelp_WellLoop_End);
        }

        /// <summary>
        /// A non-empty StepName equal to the start-well icon maps to start, and any other non-empty
        /// name maps to end. Otherwise the IsStart property is parsed with bool.Parse, which
        /// accepts "true" or "false" in any case. Any exception on the way yields null.
        /// </summary>
        private string GetIconName(AcquisitionPlanStepCreateArgs args)
        {
            if(args == null)
            {
                return null;
            }

            try
            {
                if (!string.IsNullOrEmpty(args.StepName))
                {
                    return args.StepName.Equals(Resources.Icon_StartWell) ? Resources.Icon_StartWell : Resources.Icon_EndWell;
                }

                var isStart = bool.Parse(args.Properties.GetPropertyByName("IsStart").ObjectValue.ToString());
                return isStart ? Resources.Icon_StartWell : Resources.Icon_EndWell;
            }
            catch(Exception)
            {
                return null;
            }
        }

        private void PlanStepSettingsOnDeleted(object sender, EventArgs e)
        {
            this.mPlanStepSettings.OnDeleted -= this.PlanStepSettingsOnDeleted;
            this.mPaneViewModel.SetReadOrder(ProcModes.Plate);
        }

        /// <summary>
        /// Reapplies the pane's current read order before testing. Well mode is refused when path
        /// check is selected, when a Spectrum read has more than one spectral sample (one sample
        /// still passes), or when the detection method's modes lack Well.
        /// </summary>
        internal static bool IsWellModeAllowed(ISettingsPaneViewModelWrapper wrapper)
        {
            if (wrapper == null || wrapper.Settings == null)
            {
                return false;
            }

            wrapper.SetReadOrder(wrapper.GetReadOrder);

            if (wrapper.Settings.PathCheckSettings != null && wrapper.Settings.PathCheckSettings.IsPathCheckSelected)
            {
                return false;
            }

            if (wrapper.SelectedReadType == ReadType.Spectrum && wrapper.Settings.WavelengthSettings.NumberOfSpectralSamples > 1)
            {
                return false;
            }

            // Applies only when MoreSettings is a ParadigmMoreSettings with a detection method.
            // Without one, this test does not block well mode.
            if (wrapper.Settings.MoreSettings is ParadigmMoreSettings && (wrapper.Settings.MoreSettings as ParadigmMoreSettings).DetectionMethod != null && !(wrapper.Settings.MoreSettings as ParadigmMoreSettings).DetectionMethod.AllModes.HasFlag(ProcModes.Well))
            {
                return false;
            }

            return true;
        }
    }
}
