using ResourceHelper = SoftMaxPro.FilterMaxPlugIn.Utilities.ResourceHelper;
using System;
using System.Windows;
using System.Windows.Controls;
using GALRARIX.Utilities;
using SoftMaxPro.FilterMaxPlugIn.SettingsViewController;
using SoftMaxPro.FilterMaxPlugIn.Utilities;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsUI;

namespace SoftMaxPro.FilterMaxPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for FilterMaxMoreSettingsUI.xaml
    /// </summary>
    public sealed partial class FilterMaxMoreSettingsUI : UserControl, SoftMaxPro.Readers.SettingsUI.ISettingsUserControl, IDisposable
    {
        private FilterMaxSettingsPaneViewModel mViewModel;
        private ParadigmMoreSettingsViewModel mMoreSettingViewModel;
        // parameter suite for help information
        private ParameterSuite mHelpInformationParameterSuite;
        public FilterMaxMoreSettingsUI(FilterMaxSettingsPaneViewModel settingsModel)
        {
            InitializeComponent();
            mViewModel = settingsModel;
            // The more-settings view model wraps the shared pane view model, and every binding in
            // this panel resolves against it.
            mMoreSettingViewModel = new ParadigmMoreSettingsViewModel(settingsModel);
            DataContext = mMoreSettingViewModel;
            // Writing the suite replaces whatever help suite the pane view model already held.
            HelpInformationParameterSuite = GetHelpInformation();
        }

        /// <summary>
        /// Set the ParameterSuite used in the help system. This is provided as the Enable window event command
        /// parameter for path based data on help enabled controls.
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        /// <summary>
        /// Returns the ParameterSuite used in the Reader preview help system. This test object simulates the information populated by the named experiment. By using this test parameter suite, the path based data is available in the design time mode.
        /// </summary>
        /// <returns></returns>
        private ParameterSuite GetHelpInformation()
        {
            return ResourceHelper.GetHelpParameterSuiteForSettingsTab(ReaderSettingsTabType.MoreSettings, mViewModel.Settings);
        }

        #region IReaderSettingsControl Members

        // If any course of action prevents further operation of the app, return true and give instructions in errorString. if the
        // problem is resolvable by the user giving us a bit of structured information, return true, give instructions in errorString
        // and set focus on the form field that needs to be adjusted.
        public bool IsUserControlInErrorState(out string errorString)
        {
            // This panel has no validation of its own, so it always reports no error with an empty
            // message.
            errorString = string.Empty;

            return false;
        }
        #endregion

        /// <summary>
        /// Nothing to release here, because this panel adds no subscriptions and owns no disposable
        /// controls.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
