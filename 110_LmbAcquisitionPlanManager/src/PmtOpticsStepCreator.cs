/*
 * Creates the "PMT and Optics" step in one of two forms, chosen by the index given to Generate.
 * Index 0 builds a summary step over the paradigm's sensitivity settings. On creation and on every
 * change, that step copies either the integration time or the flashes per read into the fluidics
 * settings. A positive index builds an integration-time step for the fluidics entry at that index.
 * Both forms store their fluidics entry in mFluidic, and deleting the step sets that entry's
 * integration time to 0.
 */
using System;
using System.Linq;
using System.Text;
using Apex.Extensibility.Interfaces;
using AcquisitionPlanLib;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Fluidics;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using global::LmbAcquisitionPlanManager.Settings;
using global::LmbAcquisitionPlanManager.SettingsUI;
using global::LmbAcquisitionPlanManager.SettingsViewModel;

namespace LmbAcquisitionPlanManager
{
    /// <summary>
    /// It creates the PmtAndOptics step
    /// </summary>
    internal class PmtOpticsStepCreator : UniversalStepCreator, IStepCreator
    {
        #region Private Fields and Constructors

        private const string DisplayName = "PMT and Optics";

        /// <summary>
        /// 0 selects the main summary step; a positive value selects the fluidics entry for the
        /// per-entry step.
        /// </summary>
        private readonly int mIndex;
        private IParadigmSettings mParadigmSettings;
        private LmbAcquisitionPlanStepSettings mPlanStepSettings;
        private IFluidicSettings mFluidic;

        internal static IStepCreator Generate(ISettingsPaneViewModelWrapper paneViewModel, int index)
        {
            if (paneViewModel == null)
            {
                throw new ArgumentNullException("paneViewModel");
            }

            return new PmtOpticsStepCreator(paneViewModel, index);
        }

        private PmtOpticsStepCreator(ISettingsPaneViewModelWrapper paneViewModel, int index) : base(paneViewModel)
        {
            mIndex = index;
        }

        #endregion

        #region Public

        #region Contracts

        public IAcquisitionPlanStep CreateStep(IParadigmSettings paradigmSettings, bool viewOnly, AcquisitionPlanStepCreateArgs properties = null)
        {
            // On this path mParadigmSettings stays unset, so the step built here supplies its own
            // help provider and does not use the summary action.
            if (mIndex > 0) //only one step
            {
                return CreatePmtAndOpticsStep(paradigmSettings, mIndex);
            }
            mParadigmSettings = paradigmSettings;
            // Syncs the fluidics values with the sensitivity settings before the step is shown.
            SetCorrectSettings(paradigmSettings.SensitivitySettings);

            if (mParadigmSettings.Fluidics != null)
            {
                // Keeps the first fluidics entry so that StepSettingsOnDeleted can reset its
                // integration time.
                mFluidic = mParadigmSettings.Fluidics.Settings.ElementAt(0);
            }

            return CreateStepWithDisplayableSummary(DisplayName, paradigmSettings.SensitivitySettings, Properties.Resources.Icon_PmtSettings, AddToSummaryAction);


        }

        /// <summary>
        /// Adds a read height line with two decimals, e.g. 3.5 becomes "Read Height 3.50 mm", but
        /// only when the paradigm allows the read height to change.
        /// </summary>
        private void AddToSummaryAction(IDisplayableSetting displayableSetting, StringBuilder stringBuilder)
        {
            if (mParadigmSettings != null && mParadigmSettings.CanReadHeightBeChanged && stringBuilder != null)
            {
                stringBuilder.AppendLine(string.Format("Read Height {0:f2} mm", mParadigmSettings.ReadingHeight));
            }
        }

        public IAcquisitionPlanStep CreateDummyStep(string readModeName, MeasureTech readMode, string readType, CartridgeTypeObject cartridge)
        {
            throw new NotSupportedException();
        }

        #endregion

        #endregion

        /// <summary>
        /// Re-syncs the fluidics integration values after the base class has handled the edit.
        /// </summary>
        protected override void StepSettingsOnChanged(object sender, EventArgs stepAddedChangedEventArgs)
        {
            base.StepSettingsOnChanged(sender, stepAddedChangedEventArgs);
            
            SetCorrectSettings(DisplayableSetting);
        }

        #region Private

        /// <summary>
        /// Returns null when StepUtility.GetFluidics finds no entry for the index.
        /// </summary>
        private IAcquisitionPlanStep CreatePmtAndOpticsStep(IParadigmSettings paradigmSettings, int index)
        {
            mFluidic = StepUtility.GetFluidics(paradigmSettings, index);
            if (mFluidic == null)
            {
                return null;
            }
            var settingsPmtAndOptics = new IntegrationTimeSettings(mFluidic);
            // A stored integration time of zero or less counts as unset and is replaced by 100.
            if (settingsPmtAndOptics.IntegrationTime < Double.Epsilon)
            {
                settingsPmtAndOptics.IntegrationTime = 100;
            }

            var pmtSettingsUi = new IntegrationTimeSettingsUI(new IntegrationTimeSettingsViewModel(settingsPmtAndOptics, PaneViewModel));

            var helpProvider = new ReaderSettingsHelpProvider(ReaderSettingsTabType.PmtOptics, paradigmSettings);
            // The summary text starts empty.
            var planStepSummary = DisplayableSettingsStepSummary.Generate(settingsPmtAndOptics, pmtSettingsUi, PaneViewModel.NotifyPropertyChanged, String.Empty, helpProvider);

            mPlanStepSettings = new LmbAcquisitionPlanStepSettings(pmtSettingsUi, planStepSummary, settingsPmtAndOptics, PaneViewModel.NotifyPropertyChanged, true);
           

            return StepUtility.CreateAcquisitionPlanStep(IconProvider.GetOtherThanAcqIcon(Properties.Resources.Icon_PmtSettings), Properties.Resources.IntegrationTime,
                Properties.Resources.ToolTipIntegrationTime, mPlanStepSettings);
        }

        /// <summary>
        /// Does nothing when the method is not visible or the setting is not
        /// LmbSensitivitySettings. Otherwise it writes the value to the first fluidics entry and
        /// the label to the first two entries, so at least two entries must exist or ElementAt
        /// throws.
        /// </summary>
        private void SetCorrectSettings(IDisplayableSetting displayableSettings)
        {
            if (!PaneViewModel.MethodVisible)
            {
                return;
            }

            if (displayableSettings is LmbSensitivitySettings)
            {
                var lmbSensitivitySettings = displayableSettings as LmbSensitivitySettings;

                // A maximum of zero or less means automatic integration. FlashesPerRead is then
                // stored in the IntegrationTime field under the flashes-per-read label; for
                // example, 6 flashes gives IntegrationTime 6.
                if (lmbSensitivitySettings.IntegrationTimeMax <= 0)
                {
                    PaneViewModel.Settings.Fluidics.Settings.ElementAt(0).IntegrationTime = lmbSensitivitySettings.FlashesPerRead;
                    //if the return is automatic (so integration time is 0)
                    PaneViewModel.Settings.Fluidics.Settings.ElementAt(0).IntegrationTimeName =
                    PaneViewModel.Settings.Fluidics.Settings.ElementAt(1).IntegrationTimeName = Properties.Resources.Flsahes_Read;
                }
                else
                {
                    PaneViewModel.Settings.Fluidics.Settings.ElementAt(0).IntegrationTime = lmbSensitivitySettings.IntegrationTime;
                    PaneViewModel.Settings.Fluidics.Settings.ElementAt(0).IntegrationTimeName =
                        PaneViewModel.Settings.Fluidics.Settings.ElementAt(1).IntegrationTimeName = Properties.Resources.IntegrationTime;
                }
            }
        }
        #endregion

        /// <summary>
        /// Uses the paradigm settings stored by CreateStep on the index-0 path.
        /// </summary>
        protected override IStepHelpProvider GetHelpProvider()
        {
            return new ReaderSettingsHelpProvider(SoftMaxPro.Readers.ReaderSettingsTabType.PmtOptics, mParadigmSettings);
        }
        /// <summary>
        /// the integration time is reset when the step is deleted
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="stepAddedChangedEventArgs">stepAddedChangedEventArgs</param>
        protected override void StepSettingsOnDeleted(object sender, StepAddedDeleteEventArgs stepAddedChangedEventArgs)
        {
            base.StepSettingsOnDeleted(sender, stepAddedChangedEventArgs);
            // Resets the fluidics entry that CreateStep or CreatePmtAndOpticsStep stored in
            // mFluidic.
            mFluidic.IntegrationTime = 0;
        }
    }
}
