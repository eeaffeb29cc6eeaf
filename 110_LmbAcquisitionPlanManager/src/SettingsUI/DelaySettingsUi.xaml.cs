/*
 * Edits a delay value in the same way as the baseline panel, with an extra input filter. On each
 * text change the fractional part is cut to three digits. The validator bounds are then reloaded
 * from the view model, the text is validated and the outcome is stored through SetErrorState.
 * IsUserControlInErrorState reads it back as HasError, and disposal disposes the view model once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using LmbAcquisitionPlanManager.Properties;
using LmbAcquisitionPlanManager.SettingsViewModel;
using SoftMaxPro.Readers.SettingsUI;

using System;
using System.Linq;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace LmbAcquisitionPlanManager.SettingsUI
{
    /// <summary>
    /// Interaction logic for DelaySettingsUi.xaml
    /// </summary>
    public partial class DelaySettingsUi : UserControl, ISettingsUserControl
    {
        #region Fields

        private readonly DelaySettingsViewModel mViewModel;

        private bool disposed = false;

        #endregion Fields
        #region Constructors

        public DelaySettingsUi(DelaySettingsViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
            
            mViewModel = viewModel;
        }

        #endregion Constructors

        #region Utilities

        private void TxtDelayTextChanged(object sender, TextChangedEventArgs e)
        {
            #region Perform Input Filter
            // Splitting on both comma and period accepts either decimal separator, e.g. "1.23456"
            // gives "1" and "23456".
            string[] delayString = TxtDelay.Text.Split(',', '.');

            if (delayString.Length > 1) {
                if (delayString[1].Length > 3) {
                    // The text is rebuilt from the first two pieces only, so "1.23456" becomes
                    // "1.234". A comma is used if one appears anywhere in the text. Setting Text
                    // raises TextChanged again, and the second pass finds three digits and leaves
                    // the text alone.
                    TxtDelay.Text = string.Format("{0}{1}{2}", delayString[0], TxtDelay.Text.Contains(",") ? "," : ".", delayString[1].Substring(0, 3));
                    // Marks the routed event handled so it goes no further after the text was
                    // rewritten.
                    e.Handled = true;
                }
            }
            #endregion Perform Input Filter

            // The bounds are reloaded on every change so validation uses the view model's current
            // range.
            mDelayValidator.MinimumValue = mViewModel.DelayMinString;
            mDelayValidator.MaximumValue = mViewModel.DelayMaxString;

            ValidateControls();
        }

        private void ValidateControls()
        {
            // The current culture goes to the validator, and the error flag is set or cleared from
            // the result.
            if (mDelayValidator.Validate(TxtDelay.Text, System.Globalization.CultureInfo.CurrentCulture).IsValid)
            {
                mViewModel.SetErrorState(false);
            }
            else
            {
                mViewModel.SetErrorState(true);
            }
        }

        #endregion Utilities

        #region IDisposable methods
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The disposed flag stops the view model from being disposed twice.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    mViewModel.Dispose();
                }
            }

            disposed = true;
        }
        #endregion IDisposable methods

        #region ISettingsUserControl Methods

        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = String.Empty;

            // This is only the flag set by ValidateControls; the message is always empty.
            return mViewModel.HasError;
        }

        #endregion ISettingsUserControl Methods

    }
}
