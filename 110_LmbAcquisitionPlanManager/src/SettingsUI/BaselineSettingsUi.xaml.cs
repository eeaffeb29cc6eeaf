/*
 * Edits a baseline value whose view model is both the binding DataContext and a field. Each change
 * to the baseline text box reloads the validator's bounds from the view model, validates the text
 * and writes the result back through SetErrorState. IsUserControlInErrorState then just reads
 * HasError. Disposing the control disposes the view model once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using LmbAcquisitionPlanManager.Properties;
using LmbAcquisitionPlanManager.SettingsViewModel;
using SoftMaxPro.Readers.SettingsUI;

using System;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;

namespace LmbAcquisitionPlanManager.SettingsUI
{
    /// <summary>
    /// Interaction logic for BaselineSettingsUi.xaml
    /// </summary>
    public partial class BaselineSettingsUi : UserControl, ISettingsUserControl
    {
        #region Fields
        private readonly BaselineSettingsViewModel mViewModel;

        private bool disposed = false;
        #endregion Fields

        #region Constructors

        public BaselineSettingsUi(BaselineSettingsViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;

            mViewModel = viewModel;
        }
        #endregion Constructors

        #region Utilities

        private void TxtBaselineTextChanged(object sender, TextChangedEventArgs e)
        {
            // Bounds are copied on every edit, not once at construction, so the check always uses
            // the view model's current range.
            mBaselineValidator.MinimumValue = mViewModel.BaselineMinString;
            mBaselineValidator.MaximumValue = mViewModel.BaselineMaxString;

            ValidateControls();
        }

        private void ValidateControls()
        {
            // The current culture is passed to the validator, and the outcome becomes the view
            // model's error flag in both directions.
            if (mBaselineValidator.Validate(TxtBaseline.Text, System.Globalization.CultureInfo.CurrentCulture).IsValid)
            {
                mViewModel.SetErrorState(false);
            }
            else
            {
                mViewModel.SetErrorState(true);
            }
        }

        #endregion Utilities

        #region ISettingsUserControl Methods

        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = String.Empty;

            // HasError reflects the last ValidateControls result; the message is always empty.
            return mViewModel.HasError;
        }

        #endregion ISettingsUserControl Methods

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
    }
}
