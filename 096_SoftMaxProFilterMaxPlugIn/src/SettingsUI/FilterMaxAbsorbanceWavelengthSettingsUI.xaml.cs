using ResourceHelper = SoftMaxPro.FilterMaxPlugIn.Utilities.ResourceHelper;
using System;
using System.Diagnostics.CodeAnalysis;
using GALRARIX.Utilities;
using SoftMaxPro.FilterMaxPlugIn.SettingsViewController;
using SoftMaxPro.FilterMaxPlugIn.Utilities;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
using System.Windows.Controls;

namespace SoftMaxPro.FilterMaxPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for FilterMaxAbsorbanceWavelengthSettingsUI.xaml
    /// </summary>
    /// <seealso cref="System.Windows.Controls.UserControl" />
    /// <seealso cref="SoftMaxPro.Readers.SettingsUI.ISettingsUserControl" />
    public sealed partial class FilterMaxAbsorbanceWavelengthSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        private ParameterSuite mHelpInformationParameterSuite;
        /// <summary>
        /// Pane view model shared with the view model created below; help information is pushed to
        /// it.
        /// </summary>
        private FilterMaxSettingsPaneViewModel mViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterMaxAbsorbanceWavelengthSettingsUI"/> class.
        /// </summary>
        /// <param name="settingsModel"></param>
        public FilterMaxAbsorbanceWavelengthSettingsUI([NotNull]FilterMaxSettingsPaneViewModel settingsModel)
        {
            InitializeComponent();
            mViewModel = settingsModel;
            // The DataContext gets its own absorbance view model built from the same pane model.
            DataContext = new FilterMaxAbsorbanceWavelengthSettingsViewModel(settingsModel);
            // Assigning through the property publishes the help suite to the pane at construction.
            HelpInformationParameterSuite = GetHelpInformation();
        }

        /// <summary>
        /// Sets the help information parameter suite.
        /// </summary>
        /// <value>Help information parameterSuite.</value>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                // The pane shows this help suite, so each settings control replaces it when it is
                // created.
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        /// <summary>
        /// This method gets the list of files that represent the help information for this
        /// advanced settings tab, based on the currently selected filters.
        /// </summary>
        /// <returns>The list of files that represent the help information for this settings tab.</returns>
        private ParameterSuite GetHelpInformation()
        {
            return ResourceHelper.GetHelpParameterSuiteForSettingsTab(ReaderSettingsTabType.Wavelength,
                mViewModel.Settings);
        }

        /// <summary>
        /// Check for and indicate if there is an error in any of the settings.
        /// </summary>
        private void CheckForError()
        {
            // Set the navigation name first so the pane associates the error flag with the
            // wavelength settings.
            mViewModel.ErrorNavigationObjectName = ReadersCommonResourceHelper.GetString("WavelengthSettings");
            mViewModel.IsError = IsError();
        }

        /// <summary>
        /// Determine if in error state
        /// </summary>
        /// <returns>true if found error state</returns>
        private bool IsError()
        {
            // This page currently never reports an error.
            return false;
        }

        /// <summary>
        /// Check for and indicate if this user control is in an error state.
        /// </summary>
        /// <param name="errorString">Returns the error string if in an error state.</param>
        /// <returns>Returns true if this user control is in an error state; otherwise, false.</returns>
        bool ISettingsUserControl.IsUserControlInErrorState(out String errorString)
        {
            errorString = string.Empty;
            return IsError();
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {

        }

    }
}
