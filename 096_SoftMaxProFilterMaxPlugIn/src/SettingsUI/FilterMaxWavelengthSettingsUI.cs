/*
 * Pane for the wavelength settings. The constructor binds the control to a wavelength view model
 * wrapped around the pane view model and gives the pane view model the help parameters for the
 * wavelength tab. This control does no validation of its own: it never reports an error, and
 * Dispose does nothing.
 */
using ResourceHelper = SoftMaxPro.FilterMaxPlugIn.Utilities.ResourceHelper;
using GALRARIX.Utilities;
using SoftMaxPro.FilterMaxPlugIn.SettingsViewController;
using SoftMaxPro.FilterMaxPlugIn.Utilities;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsUI;
using System.Windows.Controls;

namespace SoftMaxPro.FilterMaxPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for FilterMaxWavelengthSettingsUI.xaml
    /// </summary>
    public partial class FilterMaxWavelengthSettingsUI : UserControl, ISettingsUserControl
    {
        private FilterMaxSettingsPaneViewModel mViewModel;
        private ParameterSuite mHelpInformationParameterSuite;

        public FilterMaxWavelengthSettingsUI(FilterMaxSettingsPaneViewModel settingsModel)
        {
            mViewModel = settingsModel;
            InitializeComponent();

            // The wavelength view model is not kept in a field; it is reachable only through
            // DataContext.
            DataContext = new FilterMaxWavelengthSettingsViewModel(settingsModel);

            HelpInformationParameterSuite = GetHelpInformation();
        }

        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                // Forwarding the value is what makes the pane show help for the wavelength tab.
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        private ParameterSuite GetHelpInformation()
        {
            return ResourceHelper.GetHelpParameterSuiteForSettingsTab(ReaderSettingsTabType.Wavelength, mViewModel.Settings);
        }

        #region ISettingsUserControl Members

        /// <summary>
        /// Always returns false with an empty message, so this tab never blocks the pane.
        /// </summary>
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            return false;
        }

        public void Dispose()
        {
            return;
        }

        #endregion

    }
}
