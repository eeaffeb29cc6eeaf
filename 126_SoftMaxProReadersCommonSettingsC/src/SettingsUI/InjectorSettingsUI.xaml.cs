using System;
using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController;
using SoftMaxPro.ReadersSpecLSettings.Interface;

namespace SoftMaxPro.Readers.CommonSettingsComponents.SettingsUI
{
    /// <summary>
    /// Interaction logic for InjectorSettingsUI.xaml
    /// </summary>
    public sealed partial class InjectorSettingsUI : ISettingsUserControl
    {
        #region private variables

        /// <summary>
        /// Injector Settings Model
        /// </summary>
        InjectorSettingsViewModel mViewModel;

        #endregion

        #region		Constructor.

        /// <summary>
        /// Initializes a new instance of the <see cref="InjectorSettingsUI" /> class.
        /// </summary>
        public InjectorSettingsUI()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Set the ViewModel.
        /// </summary>
        /// <param name="viewModel">Injector Settings model</param>
        public void SetViewModel(InjectorSettingsViewModel viewModel)
        {
            mViewModel = viewModel;
            // Limits must be on the validators before DataContext is set, since binding runs
            // validation as soon as the values arrive.
            SetValidationLimits();
            DataContext = mViewModel;            

            // Need to update validation rules
            SetApplyValidatorsMinMaxRange(viewModel.DoInjection);

            string errorString;
            // Seeds the error flag before the user edits anything, combining model-level errors
            // with the text box validation state.
            mViewModel.IsError = (this as ISettingsUserControl).IsUserControlInErrorState(out errorString);
        }

        /// <summary>
        /// Check the  Error State of User Control
        /// </summary>
        /// <param name="errorString">error string information for the user control.</param>
        /// <returns>User Control Error Status</returns>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            // Model errors are checked first; errorString comes from the model check, and a text
            // box error adds no message of its own.
            return mViewModel.IsSettingValuesInError(out errorString) || CheckForError();
        }
        #endregion

        #region Control Event Handlers

        /// <summary>
        /// User control loaded callback.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Validation rules run only when the binding pushes a value, so on load the text is
            // reassigned to make each rule run and show errors for the current values.
            ForceValidation();
        }

        /// <summary>
        /// Do injection check box checked.
        /// </summary>
        /// <param name="sender">Check box.</param>
        /// <param name="e"></param>
        private void DoInjection_OnChecked(object sender, RoutedEventArgs e)
        {
            // Turning injection on makes the ranges apply, and the values already typed are
            // validated again against them.
            SetApplyValidatorsMinMaxRange(true);
            ForceValidation();
            CheckForErrorAndRaiseChangedEvent();
        }

        /// <summary>
        /// Do injection check box unchecked.
        /// </summary>
        /// <param name="sender">Check box.</param>
        /// <param name="e"></param>
        private void DoInjection_OnUnchecked(object sender, RoutedEventArgs e)
        {
            // With injection off the ranges are dropped and validation runs again, so stale range
            // errors clear.
            SetApplyValidatorsMinMaxRange(false);
            ForceValidation();
            CheckForErrorAndRaiseChangedEvent();
        }
        #endregion

        #region Validation Methods

        /// <summary>
        /// setting Validations Values
        /// </summary>
        public void SetValidationLimits()
        {
            mInjectionVolumeValidator.MinimumValue = mViewModel.MinimumInjectorVolume;
            mInjectionVolumeValidator.MaximumValue = mViewModel.MaximumInjectorVolume;
            mInjectionDelayValidator.MinimumValue = mViewModel.MinimumInjectorDelay;
            mInjectionDelayValidator.MaximumValue = mViewModel.MaximumInjectorDelay;
            mInjectionSpeedValidator.MinimumValue = mViewModel.MinimumInjectorSpeed;
            mInjectionSpeedValidator.MaximumValue = mViewModel.MaximumInjectorSpeed;
            mShakeTimeValidator.MinimumValue = mViewModel.MinimumShakeTime;
            mShakeTimeValidator.MaximumValue = mViewModel.MaximumShakeTime;
            mNumberOfBaseReadsValidator.MinimumValue = mViewModel.MinimumNumberOfBaselineReads;
            mNumberOfBaseReadsValidator.MaximumValue = mViewModel.MaximumNumberOfBaselineReads;
        }

        /// <summary>
        /// Set the minimum number of baseline reads.
        /// </summary>
        /// <param name="minReads">Minimum number of base reads</param>
        public void SetMinimumNumberOfBaselineReads(int minReads)
        {
            // Only the lower bound changes; the upper bound set by SetValidationLimits stays as it
            // is.
            mNumberOfBaseReadsValidator.MinimumValue = minReads.ToString();
        }

        /// <summary>
        /// Enforces min and max value validation
        /// </summary>
        /// <param name="applyMinMaxRange"></param>
        private void SetApplyValidatorsMinMaxRange(bool applyMinMaxRange)
        {
            mInjectionVolumeValidator.ApplyMinMaxRange = applyMinMaxRange;
            mInjectionDelayValidator.ApplyMinMaxRange = applyMinMaxRange;
            mInjectionSpeedValidator.ApplyMinMaxRange = applyMinMaxRange;
            mShakeTimeValidator.ApplyMinMaxRange = applyMinMaxRange;
            mNumberOfBaseReadsValidator.ApplyMinMaxRange = applyMinMaxRange;
        }

        private void ForceValidation()
        {
            // this check is because ForceValidation is called in the constructor, which can be before all controls are inited
            // modifying the control before it is initialized will cause an exception
            if (mTextInjectionVolume != null)
            {
                // Assigning the same text, with null turned into an empty string, makes the
                // validation rule run again.
                mTextInjectionVolume.Text = mTextInjectionVolume.Text ?? "";
            }

            if (mTextInjectionDelay != null)
            {
                mTextInjectionDelay.Text = mTextInjectionDelay.Text ?? "";
            }

            if (mTextInjecionSpeed != null)
            {
                mTextInjecionSpeed.Text = mTextInjecionSpeed.Text ?? "";
            }

            if (mTextShakeTime != null)
            {
                mTextShakeTime.Text = mTextShakeTime.Text ?? "";
            }

            if (mTextNumberOfBaseReads != null)
            {
                mTextNumberOfBaseReads.Text = mTextNumberOfBaseReads.Text ?? "";
            }
        }

        private void mAllTextBoxes_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            CheckForErrorAndRaiseChangedEvent();
        }

        private void CheckForErrorAndRaiseChangedEvent()
        {
            mViewModel.IsError = CheckForError();
            mViewModel.OnInjectorSettingsChanged();             
        }

        private bool CheckForError()
        {
            // The baseline reads box counts only while it is visible, so a hidden field cannot
            // hold the page in error.
            if (Validation.GetHasError(mTextInjectionVolume)
                || Validation.GetHasError(mTextInjectionDelay)
                || Validation.GetHasError(mTextInjecionSpeed)
                || Validation.GetHasError(mTextShakeTime)
                || ( mTextNumberOfBaseReads.IsVisible && Validation.GetHasError(mTextNumberOfBaseReads) ) )
            {
                // Validation errors only count while injection is checked; an unchecked injector
                // is never reported as in error.
                return ( mCheckBoxDoInjection.IsChecked == true ) ? true : false;
            }

            return false;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose Method.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
