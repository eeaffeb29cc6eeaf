  /*
   * Presents the wavelength choices for a MiniMax read as a list of selectable view models and
   * keeps them in step with the imaging wavelength settings. The constructor builds one view model
   * per calibrated wavelength choice, ticks those that match the saved pairs, and fills the error
   * and info texts. Each view model calls OnWavelengthSelectionModified when its selection
   * changes. That method writes the selected pairs back to the settings and pushes the error state
   * and a summary refresh to the settings pane.
   */
  using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;
using SoftMaxPro.Readers.SettingsModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.LMBPlugIn.Settings;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    public class MiniMaxWavelengthViewModel : NotifyPropertyChanged
    {
        readonly ILMBSettingsPaneViewModel _settingsModel;
        readonly IMiniMaxSettings _lmbSettings;
        readonly IParadigmImagingWavelengthSettings mImagingWavelengthSettings;
        ObservableCollection<WavelengthChoiceViewModel> mWavelengthChoices;
        string mWavelengthSettingsErrorText;
        string mWavelengthSettingsInfoText;

        //Constants
        private const char EndOfLine = '\n';

        public MiniMaxWavelengthViewModel(ILMBSettingsPaneViewModel settingsModel)
        {
            _settingsModel = settingsModel;
            _lmbSettings = settingsModel.MiniMaxSettings;
            if (_lmbSettings != null)
            {
                // If WavelengthSettings is not an IParadigmImagingWavelengthSettings, this stays
                // null, and OnWavelengthSelectionModified dereferences it.
                mImagingWavelengthSettings = _lmbSettings.WavelengthSettings as IParadigmImagingWavelengthSettings;
            }
            // mImagingWavelengthSettings must be assigned before this call, because the
            // pre-selection step reads it. The two texts below must be computed after it, because
            // IsAnyChannelSelected enumerates the collection built here.
            InitializeWavelengthChoices();

            WavlengthSettingsErrorText = GetErrorText();
            WavlengthSettingsInfoText = GetWarningText();
        }



        void InitializeWavelengthChoices()
        {

            var SmmWavelengths = SmmCalibrationFactory.Instance.GetWavelengths();
            var wavelengthChoices = WavelengthChoiceFactoryFactory.GetWavelengthChoiceFactory().GetWavelengthChoice(SmmWavelengths);

            ResetWavelengthChoices(wavelengthChoices);


        }

        /// <summary>
        /// Each call creates a new collection and wires every item to
        /// OnWavelengthSelectionModified, then applies the saved selection last, once all items
        /// exist.
        /// </summary>
        void ResetWavelengthChoices(IEnumerable<IWavelengthChoice> wavelengthChoices)
        {
            mWavelengthChoices = new ObservableCollection<WavelengthChoiceViewModel>();
            foreach (var wavelengthChoice in wavelengthChoices)
            {
                var wavelengthChoiceViewModel = CreateWavelengthChoiceViewModel(wavelengthChoice);

                wavelengthChoiceViewModel.AssignWavelengthSectionHandler(OnWavelengthSelectionModified);

                wavelengthChoiceViewModel.ShowErrorField = true; //for minimax there will not be errors due to settings tab changes

                mWavelengthChoices.Add(wavelengthChoiceViewModel);
            }

            SetSelectedWavelengthChoices();
        }

        /// <summary>
        /// Each saved pair is offered to the choices in order, and the search stops at the first
        /// choice that accepts it, so a pair selects at most one choice. A pair that no choice
        /// accepts is dropped. With no imaging settings, nothing is pre-selected.
        /// </summary>
        void SetSelectedWavelengthChoices()
        {
            if (mImagingWavelengthSettings == null)
            {
                return;
            }
            foreach (var selectedWavelengthChoice in mImagingWavelengthSettings.SelectedWavelengthPairs)
            {
                foreach (var wavelengthChoice in mWavelengthChoices)
                {
                    if (wavelengthChoice.TrySelectWavelengthChoice(selectedWavelengthChoice))
                    {
                        break;
                    }
                }
            }
        }

        WavelengthChoiceViewModel CreateWavelengthChoiceViewModel(IWavelengthChoice wavelengthChoice)
        {
            WavelengthChoiceViewModel wavelengthChoiceViewModel;
            // Transmitted-light choices receive IsTransmittedCartridgeInstalled as a method rather
            // than its current result, so the cartridge state is read whenever that view model
            // asks for it.
            if (ExcitationEmissionWavelengthPair.IsWavelengthChoiceForTL(wavelengthChoice))
            {
                wavelengthChoiceViewModel = new TransmittedLightChoiceViewModel(wavelengthChoice, IsTransmittedCartridgeInstalled);
            }
            else
            {
                wavelengthChoiceViewModel = new WavelengthChoiceViewModel(wavelengthChoice);
            }

            return wavelengthChoiceViewModel;
        }

        public IEnumerable<WavelengthChoiceViewModel> WavelengthChoices => mWavelengthChoices;

        internal bool IsTransmittedCartridgeInstalled()
        {
            return _settingsModel != null && _settingsModel.PellalinTransmittedLightCartridgeInstalled;
        }

        /// <summary>
        /// True only when imaging settings exist, transmitted light is selected and no cartridge is
        /// reported. A null settings pane counts as no cartridge, so a transmitted-light selection
        /// is then in error.
        /// </summary>
        internal bool IsTransmittedLightSelectionInError()
        {
            if (mImagingWavelengthSettings != null && (mImagingWavelengthSettings.IsTransmittedLightSelected && !IsTransmittedCartridgeInstalled()))
            { return true; }
            return false;
        }

        public bool IsWavelengthSettingsInError()
        {
            return !IsAnyChannelSelected() || IsTransmittedLightSelectionInError();
        }

        bool IsAnyChannelSelected()
        {
            return WavelengthChoices.Any(choice => choice.IsSelected);
        }

        #region Informative and Error strings
        public string WavlengthSettingsErrorText
        {
            get { return mWavelengthSettingsErrorText; }
            private set
            {
                mWavelengthSettingsErrorText = value;
                OnPropertyChanged(()=>WavlengthSettingsErrorText);
            }
        }
        public string WavlengthSettingsInfoText
        {
            get
            {
                return mWavelengthSettingsInfoText;
            }
            private set
            {
                mWavelengthSettingsInfoText = value;
                OnPropertyChanged(()=>WavlengthSettingsInfoText);
            }
        }
        #endregion

        /// <summary>
        /// The pairs query is deferred, so it is evaluated when SetSelectedWavelengths enumerates
        /// it. Only the error text is recomputed here, and the info text keeps its value from
        /// construction. The pane is then told which navigation entry the error belongs to and
        /// whether the wavelength settings are in error.
        /// </summary>
        void OnWavelengthSelectionModified()
        {
            IEnumerable<ExcitationEmissionWavelengthPair> selectedWavelengthPairs = from choice in WavelengthChoices
                                                                                    where choice.IsSelected
                                                                                    select new ExcitationEmissionWavelengthPair(choice.ExcitationWavelength, choice.SelectedEmissionWavelength, choice.InfoText);

            mImagingWavelengthSettings.SetSelectedWavelengths(selectedWavelengthPairs);
            WavlengthSettingsErrorText = GetErrorText();
            if (_settingsModel != null)
            {
                _settingsModel.ErrorNavigationObjectName = SoftMaxPro.ReadersCommon.Properties.Resources.WavelengthSettings;
                _settingsModel.IsError = IsWavelengthSettingsInError();
                _settingsModel.OnWavelengthSettingChange(true);
                _settingsModel.RefreshSettingsSummary();
            }
        }

        public string GetErrorText()
        {
            // Each failing check adds its message plus a newline, and Trim strips the outer
            // newlines. With no channel selected and a transmitted-light error, the result is the
            // two messages on two lines. With one failure it is that message alone, and with none
            // it is empty.
            string error = string.Empty + (IsAnyChannelSelected() ? string.Empty : Properties.Resources.NoChannelSelectedError + EndOfLine)
                            + (IsTransmittedLightSelectionInError() ? Properties.Resources.TransmittedLightSwitchedWarningLabel + EndOfLine : string.Empty);
            return error.Trim(EndOfLine);
        }

        public string GetWarningText()
        {
            string warning = string.Empty;
            // Non-empty only when imaging settings exist and report that the selected pairs were
            // corrected. The trailing newline is trimmed, so the result is just the one message.
            warning += (mImagingWavelengthSettings == null || !mImagingWavelengthSettings.IsSelectedWavelengthPairsCorrected)
                    ? string.Empty
                    : Properties.Resources.WavelengthPairsVerifiedAndCorrected + EndOfLine;
            return warning.Trim(EndOfLine);
        }
    }
}
