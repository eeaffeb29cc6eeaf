/*
 * A user control for inject settings whose volume and speed text boxes are checked against ranges
 * supplied by its view model. Each text change refreshes the matching validator's bounds from the
 * view model. It then re-validates both fields and pushes the combined result into the view
 * model's error state. The host asks for errors through IsUserControlInErrorState, and disposing
 * the control disposes the view model once.
 */
using System;
using System.Windows.Controls;
using LmbAcquisitionPlanManager.SettingsViewModel;
using SoftMaxPro.Readers.SettingsUI;

namespace LmbAcquisitionPlanManager.SettingsUI
{
    /// <summary>
    /// Interaction logic for InjectSettingsUi.xaml
    /// </summary>
    public partial class InjectSettingsUi : UserControl, ISettingsUserControl, IDisposable
    {
        #region private property

        readonly InjectSettingsViewModel mViewModel;

        #endregion

        #region private fields

        private bool disposed = false;

        #endregion

        #region constructor
        
        public InjectSettingsUi(InjectSettingsViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            mViewModel = viewModel;
        }
        #endregion

        #region event handling

        /// <summary>
        /// Bounds are reloaded on every keystroke, so a range change in the view model applies to
        /// the next check.
        /// </summary>
        private void TxtVolumeTextChanged(object sender, TextChangedEventArgs e)
        {
            mVolumeValidator.MinimumValue = mViewModel.VolumeMinString;
            mVolumeValidator.MaximumValue = mViewModel.VolumeMaxString;
            ValidateControls();
        }

        /// <summary>
        /// The error is cleared only when both the volume text and the speed text pass; one failing
        /// field sets the error for the whole control.
        /// </summary>
        private void ValidateControls()
        {
            if (mVolumeValidator.Validate(TxtVolume.Text, System.Globalization.CultureInfo.CurrentCulture).IsValid && mSpeedValidator.Validate(TxtSpeed.Text, System.Globalization.CultureInfo.CurrentCulture).IsValid)
            {
                mViewModel.SetErrorState(false);
            }
            else
            {
                mViewModel.SetErrorState(true);
            }
        }

        private void TxtSpeedTextChanged(object sender, TextChangedEventArgs e)
        {
            mSpeedValidator.MinimumValue = mViewModel.SpeedMinString;
            mSpeedValidator.MaximumValue = mViewModel.SpeedMaxString;
            ValidateControls();
        }
        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The disposed flag makes repeat calls do nothing, so the view model is disposed at most
        /// once.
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
        /// No message text is produced; the answer is the view model's HasError.
        /// </summary>
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            return mViewModel.HasError;
        }
        #endregion
    }
}
