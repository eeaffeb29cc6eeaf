using System;
using System.Windows;
using System.Windows.Controls;

using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.Readers.CommonSettingsComponents.Properties;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController;
using SoftMaxPro.Readers.SettingsModel;


namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI
{
    /// <summary>
    ///     Interaction logic for EndpointSettingsUI.xaml
    /// </summary>
    public sealed partial class EndpointSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        private readonly EndpointSettingsViewModel mViewModel;

        #region Properties


        public static string NavigationName
        {
            get { return SoftMaxPro.Readers.CommonSettingsComponents.Properties.Resources.NavigationTimeBasedName; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="EndpointSettingsUI" /> class.
        /// </summary>
        /// <param name="settingsModel">Model used to get the determine read heads and passed to the view model.</param>
        public EndpointSettingsUI(ISettingsEditorViewModel settingsModel)
        {
            InitializeComponent();
            mViewModel = new EndpointSettingsViewModel(settingsModel);
            DataContext = mViewModel;
            // The limits are set before the error check, so the first IsError is computed with the
            // view model's integration-time range.
            SetValidationLimits();
            mViewModel.IsError = ((ISettingsUserControl) this).IsUserControlInErrorState(out string errorString);
        }

        /// <summary>
        /// Returns whether the user control is in an error state
        /// and will not allow the data within it to be saved if true.
        /// </summary>
        /// <returns>Whether the user control is in an error state and will not allow the
        /// data within it to be saved if true.</returns>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            // Model errors win and supply errorString; otherwise only the integration-time text
            // box can block saving on this panel.
            if (mViewModel.IsSettingValuesInError(out errorString))
            {
                return true;
            }

            return Validation.GetHasError(mTextIntegrationTime);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // unused for now
        }

        private void mTextIntegrationTime_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            mViewModel.IsError = CheckForError();
        }


        private bool CheckForError()
        {
            // Endpoint settings validate one text box only, so this matches the last step of
            // IsUserControlInErrorState.
            return Validation.GetHasError(mTextIntegrationTime);
        }

        /// <summary>
        /// Sets the range validation limits based on values in the view model.
        /// It is done separately from the settings model so they can be dynamic when
        /// connected to a real instrument.
        /// </summary>
        private void SetValidationLimits()
        {
            mIntegrationTimeValidator.MinimumValue = mViewModel.MinimumIntegrationTime;
            mIntegrationTimeValidator.MaximumValue = mViewModel.MaximumIntegrationTime;
        }


        public void Dispose()
        {
            // Nothing to do
        }
    }
}
