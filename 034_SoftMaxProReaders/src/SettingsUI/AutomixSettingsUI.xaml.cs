using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// Interaction logic for AutomixSettingsUI.xaml
    /// </summary>
    public partial class AutomixSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        #region Data Members

        /// <summary>
        /// The model interface.
        /// </summary>
        private readonly AutomixSettingsViewModel automixSettingsViewModel;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the AutomixSettingsUI class.
        /// </summary>
        /// <param name="settingsModel">
        /// The settings model.
        /// </param>
        public AutomixSettingsUI(MaxlineSettingsPaneViewModel settingsModel)
        {
            // InitializeComponent must run first, because the validation rule fields named in XAML
            // are null until it does.
            this.InitializeComponent();
            this.automixSettingsViewModel = new AutomixSettingsViewModel(settingsModel);
            // The rules take their bounds as strings, so the limits are formatted in the current
            // culture to match what the user types.
            this.beforeFirstReadValueValidationRule.MinimumValue = AutomixSettingsViewModel.BeforeFirstReadMinimum.ToString(CultureInfo.CurrentCulture);
            this.beforeFirstReadValueValidationRule.MaximumValue = AutomixSettingsViewModel.BeforeFirstReadMaximum.ToString(CultureInfo.CurrentCulture);
            this.betweenReadsValueValidationRule.MinimumValue = AutomixSettingsViewModel.BetweenReadsMinimum.ToString(CultureInfo.CurrentCulture);
            this.betweenReadsValueValidationRule.MaximumValue = AutomixSettingsViewModel.BetweenReadsMaximum.ToString(CultureInfo.CurrentCulture);

            // set the datacontext
            this.DataContext = this.automixSettingsViewModel;
        }

        #endregion

        #region Event Handling
        /// <summary>
        /// Occurs when the before first read check box is unchecked.
        /// </summary>
        /// <param name="sender">
        /// Standard parameter indicating the object (which in this case is the beforeFirstReadCheckBox)
        ///  requesting this information.
        /// </param>
        /// <param name="e">
        /// Standard parameter indicating the EventArgs associated with the information.
        /// (In this case there is no pertinent EventArgs information)
        /// </param>
        private void beforeFirstReadCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Only an invalid duration is reset, so a valid value the user entered survives
            // unchecking and returns if the box is rechecked.
            if (Validation.GetHasError(this.TextBoxBeforeFirstReadDuration))
            {
                this.automixSettingsViewModel.ResetBeforeFirstReadValueToDefault();
                // After the reset the error flag is recomputed so the view model does not keep
                // reporting an error from a disabled box.
                this.CheckForError();
            }
        }

        /// <summary>
        /// Occurs when the between reads check box is unchecked.
        /// </summary>
        /// <param name="sender">
        /// Standard parameter indicating the object (which in this case is the betweenReadsCheckBox)
        ///  requesting this information.
        /// </param>
        /// <param name="e">
        /// Standard parameter indicating the EventArgs associated with the information.
        /// (In this case there is no pertinent EventArgs information)
        /// </param>
        private void betweenReadsCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (Validation.GetHasError(this.TextBoxBetweenReadsDuration))
            {
                this.automixSettingsViewModel.ResetBetweenReadsValueToDefault();
                this.CheckForError();
            }
        }

        #endregion

        #region Implements - ISettingsUserControl

        /// <summary>
        /// The is user control in error state.
        /// </summary>
        /// <param name="errorString">
        /// The error string.
        /// </param>
        /// <returns>
        /// The is user control in error state.
        /// </returns>
        public bool IsUserControlInErrorState(out string errorString)
        {
            // No message is produced; callers only get the true or false state.
            errorString = string.Empty;

            // Currently AutoMix UI can have error only for
            // 1) Before First Read duration OR
            // 2) Between reads Duration.
            return (Validation.GetHasError(this.TextBoxBeforeFirstReadDuration) || Validation.GetHasError(this.TextBoxBetweenReadsDuration));

        }
        #endregion

        #region Loaded Event Handling

        /// <summary>
        /// Initially validate the UI bound data
        /// </summary>
        /// <param name="sender">
        /// standard parameter indicating what object is calling this method
        /// Unused in this method.
        /// </param>
        /// <param name="e">
        /// Standard parameter giving associated information (unused).
        /// </param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Assigning the text to itself pushes it through the binding and its validation rule,
            // so an out-of-range stored value is flagged as soon as the control loads.
            this.TextBoxBeforeFirstReadDuration.Text = this.TextBoxBeforeFirstReadDuration.Text;
            // The between-reads box is only revalidated when its row is shown, so a hidden field
            // cannot leave the control in error.
            if (this.automixSettingsViewModel.BetweenReadsVisibility == Visibility.Visible)
            {
                this.TextBoxBetweenReadsDuration.Text = this.TextBoxBetweenReadsDuration.Text;
            }
        }

        /// <summary>
        /// Called when TextBoxBeforeFirstReadDuration Text property changes
        /// </summary>
        /// <param name="sender">Standard parameter indicating which object is calling this event handler</param>
        /// <param name="e">Standard parameter indicating EventArgs (no pertinent info for this method).</param>
        private void TextBoxBeforeFirstReadDuration_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.CheckForError();
        }

        /// <summary>
        /// Called when TextBoxBetweenReadsDuration Text property changes
        /// </summary>
        /// <param name="sender">Standard parameter indicating which object is calling this event handler</param>
        /// <param name="e">Standard parameter indicating EventArgs (no pertinent info for this method).</param>
        private void TextBoxBetweenReadsDuration_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.CheckForError();
        }

        /// <summary>
        /// Updates the error state of the view model from the duration text boxes.
        /// </summary>
        private void CheckForError()
        {
            // Both boxes are checked together, so fixing one field does not clear the flag while
            // the other is still invalid.
            if (Validation.GetHasError(this.TextBoxBeforeFirstReadDuration) || Validation.GetHasError(this.TextBoxBetweenReadsDuration))
            {
                this.automixSettingsViewModel.IsError = true;
                return;
            }

            this.automixSettingsViewModel.IsError = false;
        }

        #endregion //End Loaded Event Handling

        #region Dispose Pattern
        private bool disposed;
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated Dispose calls do nothing after the first.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    UnsubscribeEvents();
                }
            }
            disposed = true;
        }

        #endregion //End Dispose Pattern

        private static void UnsubscribeEvents()
        {
        }


    }
}
