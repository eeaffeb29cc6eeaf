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
    /// The UI used to control the instrument settings appearing in 
    /// the navigation panel in the instrument settings for Fast Kinetics
    /// </summary>
    public sealed partial class FastKineticSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        public static string NavigationName
        {
            get { return SoftMaxPro.Readers.CommonSettingsComponents.Properties.Resources.NavigationTimeBasedName; }
        }

        private readonly FastKineticSettingsViewModel mViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="FastKineticSettingsUI" /> class.
        /// </summary>
        /// <param name="settingsModel">Model used to get the determine read heads and passed to the view model.</param>
        public FastKineticSettingsUI(ISettingsEditorViewModel settingsModel)
        {
            InitializeComponent();

            mViewModel = new FastKineticSettingsViewModel(settingsModel);
            DataContext = mViewModel;

            // Limits are pushed onto the validators before the first error check, so the initial
            // IsError reflects the view model's own ranges rather than the validators' defaults.
            SetValidationLimits();
            // The error string is discarded here; only the flag is stored so the view model starts
            // in the right state before any text is typed.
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
            // Check to see if the settings themselves are in an error state
            if (mViewModel.IsSettingValuesInError(out errorString))
            {
                return true;
            }

            // Check to see if the integration time text box is in an error state
            if (Validation.GetHasError(mTextIntegrationTime))
            {
                return true;
            }

            // Either text box failing its range rule blocks saving, even when the model values
            // themselves are valid.
            return Validation.GetHasError(mTextNumberOfReadsPerWell);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // unused for now
        }

        private void mTextIntegrationTime_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Only the text boxes' validation state is consulted on each edit; model-level errors
            // are picked up through IsUserControlInErrorState.
            mViewModel.IsError = CheckForError();
        }


        private void mTextNumberOfReadsPerWell_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            mViewModel.IsError = CheckForError();
        }

        /// <summary>
        /// Mirrors the text-box half of IsUserControlInErrorState; a new validated text box must be
        /// added to both places.
        /// </summary>
        private bool CheckForError()
        {
            // Check to see if the integration time text box is in an error state
            if (Validation.GetHasError(mTextIntegrationTime))
            {
                return true;
            }

            return Validation.GetHasError(mTextNumberOfReadsPerWell);
        }

        /// <summary>
        /// Sets the range validation limits based on values in the view model.
        /// It is done separately from the settings model so they can be dynamic when
        /// connected to a real instrument.
        /// </summary>
        private void SetValidationLimits()
        {
            // Both bounds come from the view model so they can change with the connected
            // instrument; the validators must be set before they evaluate user input.
            mIntegrationTimeValidator.MinimumValue = mViewModel.MinimumIntegrationTime;
            mIntegrationTimeValidator.MaximumValue = mViewModel.MaximumIntegrationTime;

            mNumberOfReadsPerWellValidator.MinimumValue = mViewModel.MinimumNumberReadsOfPerWell;
            mNumberOfReadsPerWellValidator.MaximumValue = mViewModel.MaximumNumberReadsOfPerWell;
        }


        public void Dispose()
        {
            // Nothing to do
        }
    }
}
