using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using GALRARIX.Utilities;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers.SettingsViewController
{

    /// <summary>
    /// View Model for Series 1 Wavelenght settings
    /// </summary>
    public class Series1WavelengthSettingsViewModel : NotifyPropertyChanged
    {
        private readonly Series1WavelengthSettings mSettings;

        private readonly MaxlineSettingsPaneViewModel mSettingsModel;

        /// <summary>
        /// These two labels are the only values SelectedWavelengthSelection maps; any other text
        /// means the minus-reference option is off.
        /// </summary>
        private readonly Collection<string> mWavelengthSelections = new Collection<string>()
                                                    { ReadersCommon.Properties.Resources.SingleWavelengthLabel, ReadersCommon.Properties.Resources.SingleWavelengthMinusRefLabel };

        /// <summary>
        /// default filter wavelengths .. this may be used to restore the filterspec values
        /// </summary>
        private readonly Collection<double> mDefaultFilterWavelengths;

        private readonly ObservableCollection<double> mFilterWavelengths;

        private readonly ObservableCollection<double> mFilterRefWavelengths;

        private bool mIsError;

        /// <summary>
        /// Constructor for Series1WavelengthSettingsViewModel
        /// </summary>
        /// <param name="settingsModel">The Reader Settings associated with this settings pane</param>
        public Series1WavelengthSettingsViewModel(MaxlineSettingsPaneViewModel settingsModel)
        {
            this.mSettingsModel = settingsModel;

            this.mSettings = settingsModel.Settings.WavelengthSettings as Series1WavelengthSettings;

            // The installed filters are the only valid wavelengths, and both lists start as copies
            // of them.
            this.mDefaultFilterWavelengths = mSettings.CurrentFilterConfiguration.GetInstalledFilterList();
            this.mFilterRefWavelengths = new ObservableCollection<double>(mDefaultFilterWavelengths); // ref
            this.mFilterWavelengths = new ObservableCollection<double>(mDefaultFilterWavelengths);
            settingsModel.HelpParameterSuite = GetHelpInformation();
        }

        #region Public Properties

        /// <summary>
        /// Gets an enumeration of WavelengthSelections for use by the GridComboBox UI element
        /// </summary>
        public IEnumerable<string> WavelengthSelections { get { return this.mWavelengthSelections; } }

        /// <summary>
        /// Gets the wavelengths of the filters
        /// </summary>
        public IEnumerable<double> FilterWavelengths { get { return this.mFilterWavelengths; } }

        /// <summary>
        /// Gets the reference wavelengths of the filters
        /// </summary>
        public IEnumerable<double> FilterRefWavelengths { get { return this.mFilterRefWavelengths; } }

        /// <summary>
        /// Gets or Sets the Selected Wavelength
        /// </summary>
        public string SelectedWavelengthSelection
        {
            get
            {
                if (this.mSettings.IsWavelengthMinusRef)
                {
                    return ReadersCommon.Properties.Resources.SingleWavelengthMinusRefLabel;
                }
                return ReadersCommon.Properties.Resources.SingleWavelengthLabel;
            }
            set
            {
                // A null value is treated as the single wavelength option, not as an error.
                this.mSettings.IsWavelengthMinusRef = value != null && value.Equals(ReadersCommon.Properties.Resources.SingleWavelengthMinusRefLabel);
                this.mSettingsModel.RefreshSettingsSummary();
                this.OnPropertyChanged("SelectedWavelengthSelection");
                // Visibility depends on the same flag, so it is raised together with the
                // selection.
                this.OnPropertyChanged("IsWavelengthMinusRefVisible");
            }
        }

        /// <summary>
        /// Gets the Selected Wavelength Minus Ref
        /// </summary>
        public bool IsWavelengthMinusRefVisible
        {
            get { return this.mSettings.IsWavelengthMinusRef; }
        }

        /// <summary>
        /// Gets or Sets the SelectedWavelengthIndex in this ViewModel
        /// </summary>
        public double SelectedWavelength
        {
            get
            {
                return this.mSettings.Wavelength;
            }
            set
            {
                // The value is written, and the summary refreshed, only on an actual change.
                if (this.mSettings.Wavelength != value)
                {
                    this.mSettings.Wavelength = value;
                    this.mSettingsModel.RefreshSettingsSummary();
                    this.OnPropertyChanged("SelectedWavelength");
                }
            }
        }

        /// <summary>
        /// Gets or Sets the SelectedRefWavelengthIndex in this ViewModel
        /// </summary>
        public double SelectedRefWavelength
        {
            get
            {
                return this.mSettings.RefWavelength;
            }
            set
            {
                if (this.mSettings.RefWavelength != value)
                {
                    this.mSettings.RefWavelength = value;
                    this.mSettingsModel.RefreshSettingsSummary();
                    this.OnPropertyChanged("SelectedRefWavelength");
                }
            }
        }

        /// <summary>
        /// Indicates if the settings are in error, and updates the settings object
        /// </summary>
        public bool IsSettingValuesInError(out string errorString)
        {
            bool validWavelength = this.ValidateWavelengthValue(this.SelectedWavelength);
            // The reference wavelength is checked only when minus-reference is on.
            validWavelength = validWavelength && (!this.IsWavelengthMinusRefVisible || this.ValidateWavelengthValue(this.SelectedRefWavelength));
            errorString = validWavelength ? string.Empty : ReadersCommon.Properties.Resources.InvalidFilter;
            return !validWavelength;
        }

        /// <summary>
        /// Return true if specified value is valid 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool ValidateWavelengthValue(double value)
        {
            // Zero is rejected before the list lookup, so it counts as "not chosen" even if the
            // list contains 0.
            if (value == 0)
            {
                return false;
            }
            // The match is exact: for example 405.0 matches an installed 405, but 405.5 does not.
            return this.mDefaultFilterWavelengths.Contains(value);
        }

        /// <summary>
        /// Gets or sets if the settings are in error
        /// </summary>
        public bool IsError
        {
            get
            {
                return this.mIsError;
            }
            set
            {
                this.mIsError = value;
                // The navigation target is set before the flag so that the pane model has it when
                // it reacts to the new error state.
                this.mSettingsModel.ErrorNavigationObjectName = "Wavelengths";
                this.mSettingsModel.IsError = this.mIsError;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the filter help information
        /// </summary>
        /// <returns></returns>
        private ParameterSuite GetHelpInformation()
        {
            return this.mSettingsModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(
                ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.Wavelength], this.mSettingsModel.Settings);
        }
        #endregion
    }
}
