/*
 * Edits sensitivity settings, flashes per read and PMT gain, bound to a
 * MaxlineSensitivitySettingsViewModel that also carries the IsError flag. The constructor sets
 * validator limits from the view model and computes a first error state from both the view model's
 * own check and the two text boxes' validation. The change handlers are attached only at the end
 * of Loaded, after the text reassignments and the view model's correction of invalid settings, so
 * that work does not fire them; any corrections are listed to the user in a message box. Afterward
 * text edits recompute the error from the two text boxes alone, and picking a PMT gain option
 * while the gain text is invalid resets the gain to its default.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsUI
{
	/// <summary>
	/// Interaction logic for MaxlineSensitivitySettingsUI.xaml
	/// </summary>
	public sealed partial class SensitivitySettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        private readonly MaxlineSensitivitySettingsViewModel mSensitivityViewModel;

		public SensitivitySettingsUI(MaxlineSettingsPaneViewModel settingsModel)
		{
			this.InitializeComponent();
			// Set the sensitivity view model as the DataContext
            mSensitivityViewModel = new MaxlineSensitivitySettingsViewModel(settingsModel);
			this.DataContext = mSensitivityViewModel;

			// The validators take their limits as current-culture strings; flashes per read gets
			// only a maximum, PMT gain both a minimum and a maximum.
			mFlashesPerReadValidator.MaximumValue = mSensitivityViewModel.MaximumFlashesPerRead.ToString(CultureInfo.CurrentCulture);
            mManualPmtGainValidator.MinimumValue = MaxlineSensitivitySettingsViewModel.PmtVoltageMinimum.ToString(CultureInfo.CurrentCulture);
            mManualPmtGainValidator.MaximumValue = MaxlineSensitivitySettingsViewModel.PmtVoltageMaximum.ToString(CultureInfo.CurrentCulture);

			string errorString;
            // The first error state combines the view model's setting check with the binding
            // validation of both text boxes.
            mSensitivityViewModel.IsError = ((ISettingsUserControl)this).IsUserControlInErrorState(out errorString);
		}

		#region ISettingsUserControl Members

        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            // The view model's check runs first and fills errorString; the two validation flags
            // add no message of their own.
            return mSensitivityViewModel.IsSettingValuesInError(out errorString) || Validation.GetHasError(mTextPMTGain) || Validation.GetHasError(mTextFlashesPerRead);
        }

		#endregion

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;

            // The gain is reset only while its text is invalid, and the error is then recomputed
            // from the text boxes alone.
            if (Validation.GetHasError(mTextPMTGain))
            {
                mSensitivityViewModel.ResetPMTGainToDefault();

                mSensitivityViewModel.IsError = CheckForError();
            }
        }

        private void mComboIntegrationTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.mTextFlashesPerRead.Text = mTextFlashesPerRead.Text;
            
            if (mSensitivityViewModel.VisibilityPMTGainManual == Visibility.Visible)
            {
                this.mTextPMTGain.Text = mTextPMTGain.Text;
            }

            // Returns a description of any settings it changed; null or empty means nothing was
            // corrected and no message is shown.
            var scanCRTString = mSensitivityViewModel.CorrectTheIncorrectSettings();
            
            if (!string.IsNullOrEmpty(scanCRTString))
            {
                string settingsResetMessage = string.Format(CultureInfo.InvariantCulture,
                                            SoftMaxPro.ReadersCommon.Properties.Resources.SensitivitySettingsReset, 
                                            scanCRTString);
                var caption = SoftMaxPro.ReadersCommon.Properties.Resources.SoftMaxPro;
                
                var button = MessageBoxButton.OK;
                
                MessageBox.Show(settingsResetMessage, caption, button);
            }

            string errorString;
            // At this point only the view model's check decides, unlike the constructor and the
            // text handlers.
            mSensitivityViewModel.IsError = mSensitivityViewModel.IsSettingValuesInError(out errorString);

            // Assign methods to event handler
            mComboIntegrationTime.SelectionChanged += mComboIntegrationTime_SelectionChanged;

            mComboPMTGain.SelectionChanged += ComboBox_SelectionChanged;

            mTextFlashesPerRead.TextChanged += mTextFlashesPerRead_TextChanged;

            mTextPMTGain.TextChanged += mTextPMTGain_TextChanged;  
        }

        private void mTextFlashesPerRead_TextChanged(object sender, TextChangedEventArgs e)
        {
            mSensitivityViewModel.IsError = CheckForError();
        }

        private void mTextPMTGain_TextChanged(object sender, TextChangedEventArgs e)
        { 
            mSensitivityViewModel.IsError = CheckForError();
        }  

        /// <summary>
        /// Used by the handlers; it looks only at the two text boxes' validation flags, not at the
        /// view model's own check.
        /// </summary>
        private bool CheckForError()
        {
            return ( Validation.GetHasError(mTextFlashesPerRead) || Validation.GetHasError(mTextPMTGain));
        }

        public void Dispose()
        {
        }
    }
}
