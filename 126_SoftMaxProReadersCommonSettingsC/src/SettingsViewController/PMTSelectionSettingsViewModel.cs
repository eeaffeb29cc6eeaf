/*
 * Lets the user pick PMTs either automatically or by hand. Slots A–F map to indexes 0–5, and a
 * slot counts as available when the editor has no hardware info or that info reports the PMT.
 * Checkbox state is kept in local fields. Each setter writes it to IPmtSelectionSettings, redraws
 * the summary and revalidates, so building the view model or changing modes can itself rewrite the
 * settings and the editor's error state. Validation combines the settings' own check with a
 * single-PMT read-mode rule, and IsError passes the result to the editor.
 */
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.Readers.CommonSettingsComponents.Properties;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI;
using SoftMaxPro.ReadersSpecLResourceHelper;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using GALRARIX.Utilities;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController
{
    /// <summary>
    /// PMTSelectionSettingsViewModel is the ViewModel class for the PmtSelectionSettingsUI class.
    /// </summary>
    public class PmtSelectionSettingsViewModel : NotifyPropertyChanged
    {
        #region Members
        /// <summary>
        /// Owning editor: it supplies settings and hardware info and receives error and navigation
        /// state.
        /// </summary>
        private readonly ISettingsEditorViewModel _mViewModel;
        
        // reference to SettingsBase:
        private readonly IPmtSelectionSettings _mSettings;
        
        private Visibility _mIsManualSelectionVisible;
        
        private bool _mPmtASelected;
        private bool _mPmtBSelected;
        private bool _mPmtCSelected;
        private bool _mPmtDSelected;
        private bool _mPmtESelected;
        private bool _mPmtFSelected;

        private string _mErrorMessage;

        #endregion Members


        /// <summary>
        /// PmtSelectionSettingsViewModel
        /// </summary>
        public PmtSelectionSettingsViewModel(ISettingsEditorViewModel model)
        {
            _mViewModel = model;

            // The selection settings come from the editor, so the writes below change the editor's
            // settings.
            _mSettings = model.Settings.GetPmtSelectionSettings();
        
            // set all PMT properties first (in case they are not in ME)
            RefreshAllPmtSelections();

            // now update availability and visibility
            OnPropertyChanged("ManualPmtSelection");
            // These notices follow the per-PMT setters run just above. Those setters have already
            // written each masked selection back, redrawn the summary and validated.
            OnPropertyChanged("IsPmtAAvailable");
            OnPropertyChanged("IsPmtBAvailable");
            OnPropertyChanged("IsPmtCAvailable");
            OnPropertyChanged("IsPmtDAvailable");
            OnPropertyChanged("IsPmtEAvailable");
            OnPropertyChanged("IsPmtFAvailable");

            // Hidden in auto mode, so the checkbox row keeps its space.
            UpdateManualSelectionVisibility();

            // get help information to define context sensitive help
            _mViewModel.HelpParameterSuite = GetHelpInformation();
        }

        public bool ManualPmtSelection
        {
            get 
            { 
                // The settings store the auto flag, so this property is its inverse.
                return !_mSettings.PmtSelectAuto;
            }

            set
            {
                // Order matters: the mode is stored first, so the summary and visibility reflect
                // it before the selections change.
                _mSettings.PmtSelectAuto = !value;

                // notify other properties:
                OnPropertyChanged("ManualPmtSelection");
                RefreshSettingsLegend();
                UpdateManualSelectionVisibility();

                // Switching to auto writes true for every available PMT into the settings. So with
                // only A chosen by hand, going to auto and back leaves every available PMT
                // selected, because manual mode re-reads the overwritten settings.
                if (value == false)
                    SelectAllPmts();    // select all available pmts
                else
                    RefreshAllPmtSelections();

                // validate settings
                CheckForError();
            }
        }

        /// <summary>
        /// Select every available PMT
        /// </summary>
        private void SelectAllPmts()
        {
            // An uninstalled PMT is written as false rather than left as it was.
            PmtASelected = IsPmtAAvailable;
            PmtBSelected = IsPmtBAvailable;
            PmtCSelected = IsPmtCAvailable;
            PmtDSelected = IsPmtDAvailable;
            PmtESelected = IsPmtEAvailable;
            PmtFSelected = IsPmtFAvailable;
        }

        /// <summary>
        /// Refreshes all the PMT selection options
        /// </summary>
        private void RefreshAllPmtSelections()
        {
            // Stored selections are masked by availability. A PMT stored as selected but not
            // installed becomes false, and its setter writes that false back to the settings.
            PmtASelected = _mSettings.GetIsPmtSelected(0) && IsPmtAAvailable;
            PmtBSelected = _mSettings.GetIsPmtSelected(1) && IsPmtBAvailable;
            PmtCSelected = _mSettings.GetIsPmtSelected(2) && IsPmtCAvailable;
            PmtDSelected = _mSettings.GetIsPmtSelected(3) && IsPmtDAvailable;
            PmtESelected = _mSettings.GetIsPmtSelected(4) && IsPmtEAvailable;
            PmtFSelected = _mSettings.GetIsPmtSelected(5) && IsPmtFAvailable;
        }

        // Show or Hide the series of Pmt check boxes:
        public Visibility IsManualSelectionVisible
        {
            get { return _mIsManualSelectionVisible; }
            set
            {
                _mIsManualSelectionVisible = value;
                OnPropertyChanged("IsManualSelectionVisible");
            }
        }

        //
        // Make PMT selection available depending on HardwareInfo / Pmts installed.
        //
        public bool IsPmtAAvailable
        {
            // With no hardware info, every PMT counts as installed.
            get { return _mViewModel.HardwareInfo == null || _mViewModel.HardwareInfo.HasPmt(0); }
        }

        public bool IsPmtBAvailable
        {
            get { return _mViewModel.HardwareInfo == null || _mViewModel.HardwareInfo.HasPmt(1); }
        }

        public bool IsPmtCAvailable
        {
            get { return _mViewModel.HardwareInfo == null || _mViewModel.HardwareInfo.HasPmt(2); }
        }

        public bool IsPmtDAvailable
        {
            get { return _mViewModel.HardwareInfo == null || _mViewModel.HardwareInfo.HasPmt(3); }
        }

        public bool IsPmtEAvailable
        {
            get { return _mViewModel.HardwareInfo == null || _mViewModel.HardwareInfo.HasPmt(4); }
        }

        public bool IsPmtFAvailable
        {
            get { return _mViewModel.HardwareInfo == null || _mViewModel.HardwareInfo.HasPmt(5); }
        }

        public bool PmtASelected
        {
            get 
            { 
                return _mPmtASelected;
            }
            set
            {
                // Each setter does a full write, summary redraw and validation, so SelectAllPmts
                // runs all of this six times.
                _mPmtASelected = value;
                OnPropertyChanged("PmtASelected");
                UpdatePmtSelectionAndRefreshLegend(0, value);
            }
        }

        public bool PmtBSelected
        {
            get
            {
                return _mPmtBSelected;
            }
            set
            {
                _mPmtBSelected = value;
                OnPropertyChanged("PmtBSelected");
                UpdatePmtSelectionAndRefreshLegend(1, value);
            }
        }

        public bool PmtCSelected
        {
            get
            {
                return _mPmtCSelected;
            }
            set
            {
                _mPmtCSelected = value;
                OnPropertyChanged("PmtCSelected");
                UpdatePmtSelectionAndRefreshLegend(2, value);
            }
        }

        public bool PmtDSelected
        {
            get
            {
                return _mPmtDSelected;
            }
            set
            {
                _mPmtDSelected = value;
                OnPropertyChanged("PmtDSelected");
                UpdatePmtSelectionAndRefreshLegend(3, value);
            }
        }

        public bool PmtESelected
        {
            get
            {
                return _mPmtESelected;
            }
            set
            {
                _mPmtESelected = value;
                OnPropertyChanged("PmtESelected");
                UpdatePmtSelectionAndRefreshLegend(4, value);
            }
        }

        public bool PmtFSelected
        {
            get
            {
                return _mPmtFSelected;
            }
            set
            {
                _mPmtFSelected = value;
                OnPropertyChanged("PmtFSelected");
                UpdatePmtSelectionAndRefreshLegend(5, value);
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _mErrorMessage;
            }

            set
            {
                _mErrorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// Check if all user settings have valid values:
        /// </summary>
        /// <returns>
        /// returns true if any property for this settings has a wrong value; if all are OK, return false.
        /// </returns>
        public bool IsSettingValuesInError(out string errorString)
        {
            // Short-circuits: if the settings report an error, their message is kept and the
            // PMT-count check is skipped. Otherwise the message comes from the second check.
            return _mSettings.IsSettingsInError(out errorString) || HasErrorWithDualWavelength(out errorString);
        }

        private bool HasErrorWithDualWavelength(out string errorMessage)
        {
            errorMessage = "";

            // Dual Wavelength measurements can't be ON when only 1 PMT is selected:
            var ispectraL = _mViewModel.Settings as ISpectraMaxLSettings;
            // Passes unless the settings are ISpectraMaxLSettings in a mode other than Absorbance
            // with at most one PMT selected. In that mode one or zero PMTs gives the error and two
            // pass; no wavelength value is read here.
            if (ispectraL == null || ispectraL.ReadModeSpecL == ReadModeSpecL.Absorbance || _mSettings.GetNumberOfPmtsSelected() > 1)
                return false;

            errorMessage = Resources.ErrorLumiDualWavelengthWithSinglePmt;
            return true;
        }

        private bool mIsError;

        /// <summary>
        /// Property to notify if these settings are in error state
        /// </summary>
        public bool IsError
        {
            get
            {
                return mIsError;
            }
            set
            {
                mIsError = value;

                // The navigation name is set before the flag so that the editor puts the error on
                // this page.
                _mViewModel.ErrorNavigationObjectName = PmtSelectionSettingsUI.NavigationName;
                _mViewModel.IsError = mIsError;
            }
        }

        private void UpdateManualSelectionVisibility()
        {
            IsManualSelectionVisible = _mSettings.PmtSelectAuto ? Visibility.Hidden : Visibility.Visible;
        }

        private void UpdatePmtSelectionAndRefreshLegend(int index, bool isSelected)
        {
            // The settings are updated before the summary is redrawn, so the summary shows the new
            // selection.
            _mSettings.SetIsPmtSelected(index, isSelected);
            RefreshSettingsLegend();

            // validate settings
            CheckForError();
        }

        /// <summary>
        /// Check for errors and update navigation
        /// </summary>
        private void CheckForError()
        {
            string errorString;
            // errorString ends up as the message of whichever check found the error, or empty when
            // none did.
            IsError = IsSettingValuesInError(out errorString) || HasErrorWithDualWavelength(out errorString);
            // Always assigned, so a cleared error also clears the message shown.
            ErrorMessage = errorString;
        }

        /// <summary>
        /// Refresh the settings legend
        /// </summary>
        public void RefreshSettingsLegend()
        {
            // Only the summary is redrawn here; validation is run separately by CheckForError.
            _mViewModel.RefreshSettingsSummary();
        }

        private ParameterSuite GetHelpInformation()
        {
            // Finds the help for the tab named "PMTSelectionsTab" with the "_PMTSelections" key.
            return ReadersSpecLResourceHelper.ResourceHelper.HelpParameterSuiteForSettingsTab("PMTSelectionsTab", "_PMTSelections");
        }
    }
}
