using System;
using System.Windows;
using System.Windows.Controls;

using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using System.Globalization;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// Interaction logic for MaxlineSpectrumAbsorbanceWavelengthSettingsUI.xaml
    /// </summary>
    public sealed partial class MaxlineAbsorbanceSpectrumWavelengthSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        #region Private members

        private MaxlineSpectrumAbsorbanceWavelengthViewModel mViewModel;
        /// <summary>
        /// Assumes the pane's wavelength settings are of this spectrum type; otherwise mSettings is
        /// null and the constructor fails.
        /// </summary>
        private MaxlineAbsorbanceSpectrumWavelengthSettings mSettings;
        /// <summary>
        /// To avoid set validation ranges to step when it is null
        /// </summary>
        private bool mInitialized = false; 

        #endregion

        #region Constructor

        public MaxlineAbsorbanceSpectrumWavelengthSettingsUI(MaxlineSettingsPaneViewModel settingsModel)
        {
            // Start by initalizing the UI controls
            this.InitializeComponent();
            
            // Extract the settings model
            mSettings = settingsModel.Settings.WavelengthSettings as MaxlineAbsorbanceSpectrumWavelengthSettings;

            // Create the view model and set it as the data context for this class
            mViewModel = new MaxlineSpectrumAbsorbanceWavelengthViewModel(settingsModel);

            InitializeValidationValuesToValidators();

            // Step range starts from the stored start and stop wavelengths, e.g. start 400 and
            // stop 700 bound the step check by 400 and 700.
            mStepValidator.MinStepRange = (int)mSettings.StartWavelength;
            mStepValidator.MaxStepRange = (int)mSettings.StopWavelength;

            // The emission label is shown only in fluorescence read mode.
            if (settingsModel.Settings.ReadMode == SoftMaxPro.ReaderInterface.ReadMode.Fluorescence)
            {
                mEmissionLabel.Visibility = Visibility.Visible;
            }

            // Set the Data Source
            this.DataContext = mViewModel;
        }

        private void InitializeValidationValuesToValidators()
        {
            // Start and stop share the same instrument wavelength limits.
            mStartValidator.MinStartRange = mSettings.MinimumWavelength;
            mStartValidator.MaxStartRange = mSettings.MaximumWavelength;

            mStopValidator.MinStopRange = mSettings.MinimumWavelength;
            mStopValidator.MaxStopRange = mSettings.MaximumWavelength;
        }

        #endregion

        private bool IsError()
        {
            if (Validation.GetHasError(mStart) || 
                Validation.GetHasError(mStop) ||
                Validation.GetHasError(mStep) ) 
            { 
                return true; 
            }
            return false;

        }

        private bool IsStartOrStopInErrorState()
        {
            if (Validation.GetHasError(mStart) ||
                Validation.GetHasError(mStop))
            {
                return true;
            }
            return false;
        }

        private bool IsStartInErrorState()
        {
            if (Validation.GetHasError(mStart))
            {
                return true;
            }
            return false;
        }

        // Manually change the error state for all the controls.
        private void textBoxStart_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Start text is parsed only when it passed validation, so int.Parse is not reached
            // with invalid input.
            if (!Validation.GetHasError(mStart))
            {
                mStepValidator.MinStepRange = int.Parse(mStart.Text, CultureInfo.CurrentCulture); //Range of wavelength selection
                // Modify the stop validator's start value
                mStopValidator.StartValue = int.Parse(mStart.Text, CultureInfo.CurrentCulture);
                UpdateStopAndStepValidators();
            }

            // Runs again outside the check so stop and step are revalidated even when start is in
            // error.
            UpdateStopAndStepValidators();

            // Change the step's validation ranges
            UpdateStepValidationRanges();

            // Set the IsError to true or false
            mViewModel.IsError(IsError());
        }

        private void UpdateStopAndStepValidators()
        {
            // Stop and step are revalidated before and after the error flags change, so each
            // validator sees the updated start and stop state.
            mStop.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            // Update Stop valdiator.This should happen before step validation
            mStopValidator.StartInErrorState = IsStartInErrorState();

            // Update Step Validator
            mStepValidator.StartOrStopInErrorState = IsStartOrStopInErrorState();
            mStop.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }

        // Manually change the error state for all the controls.
        private void textBoxStop_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Stop is parsed only when valid; when it is invalid the step is marked as depending
            // on an erroneous range instead.
            if (!Validation.GetHasError(mStop))
            {
                mStepValidator.MaxStepRange = int.Parse(mStop.Text, CultureInfo.CurrentCulture);

                mStepValidator.StartOrStopInErrorState = IsStartOrStopInErrorState();

                mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
            else
            {
                mStepValidator.StartOrStopInErrorState = true;
                mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
            // Change the step's validation ranges
            UpdateStepValidationRanges();

            // Set the IsError to true or false
            mViewModel.IsError(IsError());
        }

        // Manually change the error state for all the controls.
        private void UpdateStepValidationRanges()
        {
            //Temporary fix to avoid range error when modifying step value
            if (!mInitialized)
            {
                mInitialized = true;
                return;
            }

            // Each bound is updated only from a valid field, so a bad start or stop leaves the
            // previous step range.
            if (!Validation.GetHasError(mStart))
            {
                mStepValidator.MinStepRange = int.Parse(mStart.Text, CultureInfo.CurrentCulture);
                mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }

            if (!Validation.GetHasError(mStop))
            {
                mStepValidator.MaxStepRange = int.Parse(mStop.Text, CultureInfo.CurrentCulture);
                mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
        }
        
        #region ISettingsUserControl Members

        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            // No message is returned; only the error state is reported.
            return IsError(); 
        }
        #endregion

        private void textBoxStep_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Set the IsError to true or false
                mViewModel.IsError(IsError());
        }

        public void Dispose()
        {
        }
    }
}
