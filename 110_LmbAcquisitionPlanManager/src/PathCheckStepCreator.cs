/*
 * Builds the path check step of the acquisition plan, but only when the read order is not per well
 * and fluidics is not in use. When fluidics is in use, it also clears any path check selection, so
 * the setting does not stay on without a step. The step shows the paradigm's PathCheckSettings.
 * The help provider uses the settings stored by CreateStep, and deleting the step unchecks path
 * check.
 */
using System;
using Apex.Extensibility.Interfaces;
using AcquisitionPlanLib;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ParadigmPlugIn.Settings;

namespace LmbAcquisitionPlanManager
{
    /// <summary>
    /// PathCheck Step is added only if the fluidics is NOT used
    /// </summary>
    internal class PathCheckStepCreator : UniversalStepCreator, IStepCreator
    {
        private ISMPReaderSettings mSettings;
        private const string DisplayName = "PathCheck";

        #region Constructors

        /// <summary>
        /// create the PathCheck Step
        /// </summary>
        /// <param name="paneViewModel"></param>
        /// <returns></returns>
        internal static IStepCreator Generate(ISettingsPaneViewModelWrapper paneViewModel)
        {
            if (paneViewModel == null)
            {
                throw new ArgumentNullException("paneViewModel");
            }

            return new PathCheckStepCreator(paneViewModel);
        }

        private PathCheckStepCreator(ISettingsPaneViewModelWrapper paneViewModel)
            : base(paneViewModel)
        {
        }

        #endregion

        #region Public

        #region Contracts (DbC)

        /// <summary>
        /// Returning null means no step is added to the plan.
        /// </summary>
        public IAcquisitionPlanStep CreateStep(IParadigmSettings paradigmSettings, bool viewOnly, AcquisitionPlanStepCreateArgs properties = null)
        {
            if (PaneViewModel.GetReadOrder == ProcModes.Well)
            {
                return null;
            }

            // Because of the null-conditional, a missing Settings or Fluidics counts as "fluidics
            // not used" and falls through to creating the step.
            if (PaneViewModel.Settings?.Fluidics != null && PaneViewModel.Settings.Fluidics.IsUsed)
            {
                // The selection is cleared only when path check is supported and selected.
                if (PaneViewModel.Settings.IsPathCheckSupported && PaneViewModel.Settings.PathCheckSettings.IsPathCheckSelected)
                {
                    PaneViewModel.Settings.PathCheckSettings.IsPathCheckSelected = false;
                }
                return null;
            }

            // Stored for GetHelpProvider. Until CreateStep has run, the help provider receives
            // null settings.
            mSettings = paradigmSettings;
            return CreateStepWithDisplayableSummary(DisplayName, paradigmSettings.PathCheckSettings,
                Properties.Resources.Icon_PathCheck, null);
        }

        /// <summary>
        /// Dummy steps are not offered for path check, so any call throws.
        /// </summary>
        public IAcquisitionPlanStep CreateDummyStep(string readModeName, Apex.Extensibility.Interfaces.MeasureTech readMode, string readType, CartridgeTypeObject cartridge)
        {
            throw new NotSupportedException();
        }

        #endregion

        #endregion

        #region Protected & Private

        protected override IStepHelpProvider GetHelpProvider()
        {
            return new ReaderSettingsHelpProvider(SoftMaxPro.Readers.ReaderSettingsTabType.PathCheck, mSettings);
        }

        #endregion

        /// <summary>
        /// uncheck the Path check settings
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="stepAddedChangedEventArgs">stepAddedChangedEventArgs</param>
        protected override void StepSettingsOnDeleted(object sender, StepAddedDeleteEventArgs stepAddedChangedEventArgs)
        {
            base.StepSettingsOnDeleted(sender, stepAddedChangedEventArgs);
            // Unchecking the setting keeps it consistent with a plan that no longer contains the
            // step.
            if (DisplayableSetting is PathCheckSettings)
            {
                (DisplayableSetting as PathCheckSettings).IsPathCheckSelected = false;
            }
        }
    }
}
