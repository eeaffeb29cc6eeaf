/*
 * A user control for an integration time value typed into the TxtDelay text box. On each text
 * change, the validator takes its minimum and maximum from the view model's string bounds. It then
 * checks the text under the current culture and sets the view model's error state from the
 * outcome. The host reads errors through IsUserControlInErrorState, and Dispose disposes the view
 * model once.
 */
using System;
using System.Windows.Controls;
using LmbAcquisitionPlanManager.SettingsViewModel;
using SoftMaxPro.Readers.SettingsUI;

namespace LmbAcquisitionPlanManager.SettingsUI
{
    /// <summary>
    /// Interaction logic for IntegrationTimeSettingsUI.xaml
    /// </summary>
    public partial class IntegrationTimeSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        #region private property

        readonly IntegrationTimeSettingsViewModel mViewModel;

        #endregion

        #region private fields

        private bool disposed = false;

        #endregion

        public IntegrationTimeSettingsUI(IntegrationTimeSettingsViewModel viewModel)
        {
            InitializeComponent();
            this.DataContext = viewModel;
            this.mViewModel = viewModel;
        }

        #region event handling

        /// <summary>
        /// The bounds are copied before validation, so a range changed in the view model is used on
        /// this check.
        /// </summary>
        private void TxtDelayTextChanged(object sender, TextChangedEventArgs e)
        {
            mIntegrationTimeValidator.MinimumValue = mViewModel.IntegrationTimeMinString;
            mIntegrationTimeValidator.MaximumValue = mViewModel.IntegrationTimeMaxString;
            ValidateControls();
        }
                
        /// <summary>
        /// Valid text clears the error and failing text sets it; nothing else is changed.
        /// </summary>
        private void ValidateControls()
        {
            if (mIntegrationTimeValidator.Validate(TxtDelay.Text, System.Globalization.CultureInfo.CurrentCulture).IsValid)
            {
                mViewModel.SetErrorState(false);
            }
            else
            {
                mViewModel.SetErrorState(true);
            }
        }
        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Guarded by the disposed flag, so the view model is disposed at most once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    mViewModel.Dispose();
                }
                disposed = true;
            }
        }

        #endregion

        #region ISettingsUserControl

        /// <summary>
        /// errorString is always empty; the result is the view model's HasError.
        /// </summary>
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            return mViewModel.HasError;
        }
        #endregion
    }
}
