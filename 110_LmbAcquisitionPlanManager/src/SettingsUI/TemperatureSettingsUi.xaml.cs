/*
 * A user control for a temperature setting that validates the txtTemperature text against the view
 * model's minimum and maximum temperature. Each text change reloads those limits into the
 * validator and validates the text with the current culture. It then sets the view model's error
 * state accordingly. The host queries errors via IsUserControlInErrorState, which returns the view
 * model's HasError with an empty message.
 */
using System;
using System.Windows.Controls;
using LmbAcquisitionPlanManager.SettingsViewModel;
using SoftMaxPro.Readers.SettingsUI;

namespace LmbAcquisitionPlanManager.SettingsUI
{
    /// <summary>
    /// Interaction logic for TemperatureSettingsUi.xaml
    /// </summary>
    public partial class TemperatureSettingsUi : UserControl, ISettingsUserControl, IDisposable
    {
        #region private property

        private readonly TemperatureSettingsViewModel mViewModel;

        #endregion

        #region private fields

        private bool disposed = false;

        #endregion

        public TemperatureSettingsUi(TemperatureSettingsViewModel viewModel)
        {
            InitializeComponent();
            // DataContext is set to the view model so the markup's bindings resolve against it.
            DataContext = viewModel;
            mViewModel = viewModel;
        }

        #region event handling

        /// <summary>
        /// The limits are read from the view model on every change, so new limits apply without
        /// rebuilding the control.
        /// </summary>
        private void TxtTemperatureTextChanged(object sender, TextChangedEventArgs e)
        {
            mTemperatureValidator.MinimumValue = mViewModel.MinimumTemperature;
            mTemperatureValidator.MaximumValue = mViewModel.MaximumTemperature;
            ValidateControls();
        }

        /// <summary>
        /// Valid text clears the error state; invalid text sets it.
        /// </summary>
        private void ValidateControls()
        {
            if (mTemperatureValidator.Validate(txtTemperature.Text, System.Globalization.CultureInfo.CurrentCulture).IsValid)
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
        /// The flag makes repeated Dispose calls no-ops; nothing else is released.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
        }

        #endregion

        #region ISettingsUserControl

        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            return mViewModel.HasError;
        }
        #endregion
    }
}
