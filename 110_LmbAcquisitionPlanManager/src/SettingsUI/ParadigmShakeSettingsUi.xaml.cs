/*
 * A user control for shake settings that checks the duration typed before the first read against
 * bounds from its view model. A text change copies the minimum and maximum duration strings into
 * the validator. It then validates the TextBoxBeforeFirstReadDuration text and records the outcome
 * with the view model's SetErrorState. IsUserControlInErrorState then reports the view model's
 * HasError.
 */
using System;
using System.Windows.Controls;
using LmbAcquisitionPlanManager.SettingsViewModel;
using SoftMaxPro.Readers.SettingsUI;

namespace LmbAcquisitionPlanManager.SettingsUI
{
    /// <summary>
    /// Interaction logic for ParadigmShakeSettingsUi.xaml
    /// </summary>
    public partial class ParadigmShakeSettingsUi : UserControl, ISettingsUserControl, IDisposable
    {
        #region private property

        private readonly ShakeSettingsViewModel mViewModel;

        #endregion

        #region private fields

        private bool disposed = false;

        #endregion

        public ParadigmShakeSettingsUi(ShakeSettingsViewModel settingsModel)
        {
            InitializeComponent();
            mViewModel = settingsModel;
            DataContext = mViewModel;
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Refreshing the bounds first means a changed duration range takes effect on this
        /// keystroke.
        /// </summary>
        private void TxtDurationTextChanged(object sender, TextChangedEventArgs e)
        {
            mDurationValidator.MinimumValue = mViewModel.DurationMinString;
            mDurationValidator.MaximumValue = mViewModel.DurationMaxString;
            ValidateControls();
        }

        /// <summary>
        /// Valid text clears the error state, and invalid text sets it.
        /// </summary>
        private void ValidateControls()
        {
            if (mDurationValidator.Validate(TextBoxBeforeFirstReadDuration.Text, System.Globalization.CultureInfo.CurrentCulture).IsValid)
            {
                mViewModel.SetErrorState(false);
            }
            else
            {
                mViewModel.SetErrorState(true);
            }
        }

        /// <summary>
        /// Only flips the disposed flag, so repeated Dispose calls do nothing.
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

        /// <summary>
        /// The message is always empty; only the returned boolean carries the error.
        /// </summary>
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            return mViewModel.HasError;
        }
        #endregion
    }
}
