using System;
using System.Collections.ObjectModel;
using Apex.Extensibility.Interfaces;
using AcquisitionPlanLib;
using LmbAcquisitionPlanManager.Properties;
using LmbAcquisitionPlanManager.Settings;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
using LmbAcquisitionPlanManager.SettingsUI;

namespace LmbAcquisitionPlanManager
{
    /// <summary>
    /// This class creates the AcquisitionPlanStep and its children steps for
    /// the acquisition step.
    /// </summary>
    internal class AdvancedSettingsStepCreator : IStepCreator
    {
        /// <summary>
        /// This field holds the ISettingsPaneViewModelWrapper instance. This is
        /// the wrapper over the ISettingsPaneViewModel implementation and 
        /// exposes all the functionality that is needed to create
        /// the steps and their children.
        /// </summary>
        private readonly ISettingsPaneViewModelWrapper mPaneViewModel;
        
        /// <summary>
        /// This factory method creates the instance of this implementation.
        /// </summary>
        /// <param name="paneViewModel">
        /// The ISettingsPaneViewModelWrapper instance. This is a wrapper class 
        /// over the ISettingsPaneViewModel implementation and exposes all the
        /// functionality that is needed to create the acquisition 
        /// plan steps.
        /// See AcquisitionPlanEditor.ViewModels.SettingsPane.SettingsPaneViewModel 
        /// for the complete implementation.
        /// </param>
        /// <returns>
        /// The instance of this implementation.
        /// </returns>
        internal static IStepCreator Generate(
            ISettingsPaneViewModelWrapper paneViewModel)
        {
            if (paneViewModel == null)
            {
                throw new ArgumentNullException("paneViewModel");
            }

            return new AdvancedSettingsStepCreator(paneViewModel);
        }

        /// <summary>
        /// Constructs the instance of this class.
        /// </summary>
        /// <param name="paneViewModel">
        /// The ISettingsPaneViewModelWrapper instance.
        /// </param>
        private AdvancedSettingsStepCreator(
            ISettingsPaneViewModelWrapper paneViewModel)
        {
            mPaneViewModel = paneViewModel;
        }

        /// <summary>
        /// This method is used to determine if the interlaced reading checkbox
        /// should be enabled or disbled based on LMB settings. 
        /// </summary>
        /// <param name="wrapper">
        /// An instance of IMoreSettingsWrapper
        /// </param>
        /// <returns>
        /// Returns True if interlaced reading checkbox should be enabled and False if
        /// checkbox is to be disabled
        /// </returns>
        private bool IsInterlacedSupported(IMoreSettingsWrapper wrapper)
        {
            if (!wrapper.InterlacedReadingSupported)
            {
                return false;
            }

            // Interlaced reading is offered only for endpoint reads that do not read strips at
            // once, and only if the reader supports it.
            if (mPaneViewModel.GetReadOrder == ProcModes.Column)
            {
                return false;
            }

            if (mPaneViewModel.SelectedReadType != ReadType.Endpoint)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The CreateStep method creates the acquisition plan steps and 
        /// their children.
        /// </summary>
        /// <param name="paradigmSettings">
        /// The instance of IParadigmSettings.
        /// </param>
        /// <param name="viewOnly">
        /// If true then the method returns the step tree for viewing only.
        /// If false then the method must return a functional acquisition
        /// plan step for the acquisition plan editor.
        /// </param>
        /// <param name="properties">
        /// The instance of AcquisitionPlanStepCreateArgs 
        /// A custom data type that defines the structure of the acquisition
        /// step and its children.
        /// </param>
        /// <returns>
        /// The instance of IAcquisitionPlanStep.
        /// </returns>
        public IAcquisitionPlanStep CreateStep(
            IParadigmSettings paradigmSettings,
            bool viewOnly,
            AcquisitionPlanStepCreateArgs properties = null)
        {
            var moreSettingsWrapper = LmbMoreSettingsWrapper.Generate(mPaneViewModel);

            var observableListUi = new ObservableCollection<LmbAdvancedSettingsItemUi>();

            // AddOption returns null for unsupported options, so this list can hold nulls while
            // the UI list holds only the supported ones.
            var listSettings = new ObservableCollection<LmbAdvancedSettingsItem>
            {
                AddOption(
                moreSettingsWrapper.AttenuationSupported,
                moreSettingsWrapper.Attenuation,
                Resources.Attenuation,
                observableListUi,
                (b) => moreSettingsWrapper.Attenuation = b),
                AddOption(
                moreSettingsWrapper.NormalizationSupported,
                moreSettingsWrapper.Normalization,
                Resources.Normalization,
                observableListUi,
                (b) => moreSettingsWrapper.Normalization = b),
                AddOption(
                IsInterlacedSupported(moreSettingsWrapper),
                moreSettingsWrapper.InterlacedReading,
                Resources.InterlacedReading,
                observableListUi, (b) => moreSettingsWrapper.InterlacedReading = b)
            };
            // if none of the checkboxes are enabled - don't display the "Advanced Settings" View
            if (observableListUi.Count == 0)
            {
                return null;
            }

            var moreSettingsUi = new LmbAdvancedSettingsUi(new SettingsViewModel.LmbAdvancedSettingsViewModel(observableListUi));

            var stepHelp = new BasicStepHelpProvider(Resources.StepHelp_AdvanceSettings);

            var settings = new LmbAdvancedSettings(listSettings, "Advanced Settings");

            var stepSummaryDisplayValue = DisplayableSettingsStepSummary.Generate(
                settings,
                moreSettingsUi,
                mPaneViewModel.NotifyPropertyChanged,
                string.Empty,
                stepHelp);

            return StepUtility.CreateAcquisitionPlanStep(
                "settings",
                Resources.MoreSettingsHeader,
                Resources.ToolTipMoreSettings,
                new LmbAcquisitionPlanStepSettings(
                    moreSettingsUi,
                    stepSummaryDisplayValue,
                    settings,
                    mPaneViewModel.NotifyPropertyChanged
                ));
        }

        /// <summary>
        /// No dummy step is created for the advanced settings.
        /// </summary>
        /// <param name="readModeName">
        /// Used to set the text that would display on the step tree.
        /// </param>
        /// <param name="readMode">
        /// Used to set the imagetext of the step
        /// </param>
        /// <param name="readType">
        /// The read type accepntable by the driver.
        /// </param>
        /// <param name="cartridge">
        /// The instance of CartridgeTypeObject.
        /// </param>
        /// <returns>
        /// Always null.
        /// </returns>
        public IAcquisitionPlanStep CreateDummyStep(string readModeName, MeasureTech readMode, string readType,
            CartridgeTypeObject cartridge)
        {
            return null;
        }

        /// <summary>
        /// Method used to add LmbAdvancedSettingsItemUis to the listUi collection and LmbAdvancedSettingsItems to the list collection
        /// </summary>    
        /// <param name="optionVisibility">
        /// If true, it add the item. Otherwise, it does not
        /// </param>
        /// <param name="optionValue">
        /// Used to set the initial boolean value of the option
        /// </param>
        /// <param name="optionName">
        /// Used to set the label text on the UI
        /// </param>
        /// <param name="listUi">
        /// Used to add the LmbAdvancedSettingsItemUi
        /// </param>
        /// <param name="setterAction">
        /// Used for the setter property of boolean part if LmbAdvancedSettingsItem
        /// </param>
        /// <returns>
        /// the instance of LmbAdvancedSettingsItem is returned
        /// </returns>
        private static LmbAdvancedSettingsItem AddOption(
           bool optionVisibility,
           bool optionValue,
           string optionName,
           ObservableCollection<LmbAdvancedSettingsItemUi> listUi,
           Action<bool> setterAction = null)
        {
            // Unsupported options get neither a UI row nor a settings item; the null result still
            // takes a slot in the caller's list.
            if (!optionVisibility) { return null; }
            var advanceSettingsUi = new LmbAdvancedSettingsItem(optionName, optionValue, setterAction);
            listUi.Add(new LmbAdvancedSettingsItemUi(
                new SettingsViewModel.LmbAdvancedSettingsItemViewModel(advanceSettingsUi)));
            return advanceSettingsUi;
        }
    }
}
