/*
 * Shows the automix settings tab for the FilterMax reader. The constructor wraps the shared
 * settings-pane view model in a ParadigmAutomixSettingsViewModel, binds the XAML to that wrapper,
 * and gives the pane model the help suite for the Automix tab. Two duration text boxes are
 * validated through WPF bindings. Each text change copies their combined error state into the
 * wrapper's IsError. Unchecking a checkbox while its box is invalid calls the wrapper's reset
 * method, then rechecks the error state.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.FilterMaxPlugIn.SettingsViewController;
using SoftMaxPro.ParadigmPlugIn.SettingsUI;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SoftMaxPro.FilterMaxPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for FilterMaxAutomixSettingsUI.xaml
    /// </summary>
    public partial class FilterMaxAutomixSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        /// <summary>
        /// Binding source for the XAML. It is built from the same pane model that mViewModel holds.
        /// </summary>
        private readonly ParadigmAutomixSettingsViewModel mAutomixSettingsViewModel;
        private GALRARIX.Utilities.ParameterSuite mHelpInformationParameterSuite;
        private FilterMaxSettingsPaneViewModel mViewModel;

        public FilterMaxAutomixSettingsUI(FilterMaxSettingsPaneViewModel settingsPaneModel)
        {
            InitializeComponent();

            mAutomixSettingsViewModel = new ParadigmAutomixSettingsViewModel(settingsPaneModel);
            mViewModel = settingsPaneModel;
            // Bindings resolve against the automix wrapper, not the pane model passed in.
            DataContext = mAutomixSettingsViewModel;
            // Must follow the assignment of mViewModel, because the setter writes to
            // mViewModel.HelpParameterSuite and would throw on null.
            HelpInformationParameterSuite = GetHelpInformation();
        }

        private GALRARIX.Utilities.ParameterSuite GetHelpInformation()
        {
            return Utilities.ResourceHelper.GetHelpParameterSuiteForSettingsTab(ReaderSettingsTabType.Automix, mViewModel.Settings);
        }

        /// <summary>
        /// Write-only. Setting it also passes the suite to the pane model, which is where it is
        /// read.
        /// </summary>
        private GALRARIX.Utilities.ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        private void beforeFirstReadCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Only an invalid box is reset. A valid value is kept when the option is turned off.
            if (Validation.GetHasError(TextBoxBeforeFirstReadDuration))
            {
                mAutomixSettingsViewModel.ResetBeforeFirstReadValueToDefault();
                // Rechecks after the reset, so IsError can clear without waiting for a text
                // change.
                CheckForError();
            }
        }

        private void betweenReadsCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same rule as the before-first-read box, applied to the between-reads duration.
            if (Validation.GetHasError(TextBoxBetweenReadsDuration))
            {
                mAutomixSettingsViewModel.ResetBetweenReadsValueToDefault();
                CheckForError();
            }
        }

        /// <summary>
        /// Always leaves errorString empty. Returns true when either duration box has a binding
        /// validation error.
        /// </summary>
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            return Validation.GetHasError(TextBoxBeforeFirstReadDuration) || Validation.GetHasError(TextBoxBetweenReadsDuration);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Set the duration text box
            TextBoxBeforeFirstReadDuration.Text = TextBoxBeforeFirstReadDuration.Text;
            // Set the between reads duration text box
            if (mAutomixSettingsViewModel.BetweenReadsVisibility == Visibility.Visible)
                TextBoxBetweenReadsDuration.Text = TextBoxBetweenReadsDuration.Text;
        }

        private void TextBoxBeforeFirstReadDuration_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckForError();
        }

        private void TextBoxBetweenReadsDuration_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckForError();
        }

        private void CheckForError()
        {
            // Same test as IsUserControlInErrorState, so the flag on the wrapper and the value
            // this control reports stay in step.
            if (Validation.GetHasError(TextBoxBeforeFirstReadDuration) ||
                Validation.GetHasError(TextBoxBetweenReadsDuration))
            {
                mAutomixSettingsViewModel.IsError = true;
            }
            else
            {
                mAutomixSettingsViewModel.IsError = false;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion IDisposable Members
    }
}
