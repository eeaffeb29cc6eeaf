/*
 * Shows the PMT sensitivity settings tab and keeps its error state current. The constructor builds
 * a PMT view model from the pane model, sets each text box validator's range from the sensitivity
 * settings and the view model, binds the view model, and hands the tab's help suite to the pane
 * model. After that, text edits, panels collapsing and changes to the maximum reading height each
 * recompute the error flag. That flag is stored on the view model's IsError.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for ParadigmPMTSettingsUI.xaml
    /// </summary>
    public partial class ParadigmPMTSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        /// <summary>
        /// Null when the pane's SensitivitySettings is not a ParadigmPMTSettings; the constructor
        /// then leaves those validators' limits as they were.
        /// </summary>
        private readonly ParadigmPMTSettings mSensSettings;
        private readonly ParadigmFluorescencePMTSettingsViewModel mPmtSettingsVc;
        private readonly ParadigmSettingsPaneViewModel mViewModel;

        private GALRARIX.Utilities.ParameterSuite mHelpInformationParameterSuite;

        /// <summary>
        /// Initializes a new instance of the ParadigmPMTSettingsUI class.
        /// </summary>
        /// <param name="settingsModel">The settings pane model.</param>
        public ParadigmPMTSettingsUI(ParadigmSettingsPaneViewModel settingsModel)
        {
            this.mViewModel = settingsModel;
            this.mPmtSettingsVc = new ParadigmFluorescencePMTSettingsViewModel(settingsModel);
            // The validators and text boxes used below are created here, so this call must come
            // before any of them is touched.
            this.InitializeComponent();
            this.mSensSettings = settingsModel.Settings.SensitivitySettings as ParadigmPMTSettings;

            if (this.mSensSettings != null)
            {
                // The pattern always shows at least one decimal and at most thirteen more, so 2
                // gives "2.0" and 0.125 gives "0.125". The current culture makes the decimal
                // separator match what the user types.
                this.mIntegrationTimeValidator.MaximumValue = this.mSensSettings.IntegrationTimeMax.ToString("0.0############", CultureInfo.CurrentCulture);
                this.mIntegrationTimeValidator.MinimumValue = this.mSensSettings.IntegrationTimeMin.ToString("0.0############", CultureInfo.CurrentCulture);
                this.mIntegrationTimeSecondValidator.MaximumValue = this.mSensSettings.IntegrationTimeSecondMax.ToString("0.0############", CultureInfo.CurrentCulture);
                this.mIntegrationTimeSecondValidator.MinimumValue = this.mSensSettings.IntegrationTimeSecondMin.ToString("0.0############", CultureInfo.CurrentCulture);
                this.mExcitationTimeValidator.MaximumValue = this.mSensSettings.ExcitationTimeMax.ToString("0.0############", CultureInfo.CurrentCulture);
                this.mExcitationTimeValidator.MinimumValue = this.mSensSettings.ExcitationTimeMin.ToString("0.0############", CultureInfo.CurrentCulture);
                this.mMeasurementDelayValidator.MaximumValue = this.mSensSettings.MeasurementDelayMax.ToString("0.0############", CultureInfo.CurrentCulture);
                this.mMeasurementDelayValidator.MinimumValue = this.mSensSettings.MeasurementDelayMin.ToString("0.0############", CultureInfo.CurrentCulture);              
                this.mMeasurementDelaySecondValidator.MaximumValue = this.mSensSettings.MeasurementDelaySecondMax.ToString("0.0############", CultureInfo.CurrentCulture);
                this.mMeasurementDelaySecondValidator.MinimumValue = this.mSensSettings.MeasurementDelaySecondMin.ToString("0.0############", CultureInfo.CurrentCulture);
                // Pulse counts are formatted as plain numbers, with no decimal pattern.
                this.mNrOfPulsesValidator.MaximumValue = this.mSensSettings.NrOfPulsesMax.ToString(CultureInfo.CurrentCulture);
                this.mNrOfPulsesValidator.MinimumValue = this.mSensSettings.NrOfPulsesMin.ToString(CultureInfo.CurrentCulture);
            }

            // Reading height limits come from the PMT view model, not the sensitivity settings, so
            // they are set even when mSensSettings is null.
            this.mReadHeightValidator.MaximumValue = this.mPmtSettingsVc.MaxReadingHeight.ToString("0.0############", CultureInfo.CurrentCulture);
            this.mReadHeightValidator.MinimumValue = this.mPmtSettingsVc.MinReadingHeight.ToString("0.0############", CultureInfo.CurrentCulture);
            this.DataContext = this.mPmtSettingsVc;
            this.HelpInformationParameterSuite = this.GetHelpInformation();
            // The maximum reading height can change after construction, so only that property
            // change refreshes the validator.
            this.mPmtSettingsVc.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "MaxReadingHeight")
                    UpdateValidatorWithMaxReadingHeight();
            };
        }

        private void UpdateValidatorWithMaxReadingHeight()
        {
            // this is needed to update Validator if this field is visible
            if (mPmtSettingsVc.ReadingHeightVisibility != Visibility.Visible) return;
            // After the new maximum is set, UpdateSource pushes the current text through the
            // binding again. Validation then reruns against the new limit, and CheckForError
            // records the result.
            this.mReadHeightValidator.MaximumValue = this.mPmtSettingsVc.MaxReadingHeight.ToString("0.0############", CultureInfo.CurrentCulture);
            txtReadingHeight.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            CheckForError();
        }

        #region Help information

        /// <summary>
        /// Gets or sets the HelpInformation
        /// </summary>
        private GALRARIX.Utilities.ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                this.mHelpInformationParameterSuite = value;
                // The property only has a setter; the value is kept here and also passed to the
                // pane model's HelpParameterSuite.
                this.mViewModel.HelpParameterSuite = this.mHelpInformationParameterSuite;
            }
        }

        /// <summary>
        /// Gets Help Information
        /// </summary>
        /// <returns></returns>
        private GALRARIX.Utilities.ParameterSuite GetHelpInformation()
        {
            // Looks up help with the sensitivity settings tab key, unlike the membrane tab's key.
            return this.mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.SensitivitySettings], this.mViewModel.Settings);
        }

        #endregion Help information

        #region Side Panel - User Control Tab Error

        private bool IsError()
        {
            // Any validation error on the six numeric boxes sets the flag, as does
            // IsPmtOpticsInError on the pane model. A reading height error counts only while that
            // box is visible. For example, a hidden reading height box with a stale error leaves
            // IsError false if every other check passes.
            if (Validation.GetHasError(this.txtNrOfPulses) ||
                Validation.GetHasError(this.txtExcitationTime) ||
                Validation.GetHasError(this.txtMeasurementDelay) ||
                Validation.GetHasError(this.txtIntegrationTime) ||
                Validation.GetHasError(this.txtMeasurementDelaySecond) ||
                Validation.GetHasError(this.txtIntegrationTimeSecond) ||
                (Validation.GetHasError(this.txtReadingHeight) && this.txtReadingHeight.IsVisible) ||
                this.mViewModel.IsPmtOpticsInError)
                this.mPmtSettingsVc.IsError = true;
            else
                this.mPmtSettingsVc.IsError = false;

            // The result is written to the view model before it is returned, so anything bound to
            // IsError sees the same value the side panel gets.
            return this.mPmtSettingsVc.IsError;
        }

        /// <summary>
        /// Handle validation error call back for child elements.
        /// </summary>
        private void CheckForError()
        {
            this.IsError();
        }

        #endregion

        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            // No error text is ever produced; callers get only the boolean.
            errorString = string.Empty;
            return IsError();
        }

        private void anyTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Several text boxes share this handler, so any edit recomputes the whole tab's error
            // state.
            CheckForError();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            txtNrOfPulses.Text += string.Empty;
            txtExcitationTime.Text += string.Empty;
            txtMeasurementDelay.Text += string.Empty;
            txtIntegrationTime.Text += string.Empty;
            txtMeasurementDelaySecond.Text += string.Empty;
            txtIntegrationTimeSecond.Text += string.Empty;
            txtReadingHeight.Text += string.Empty;
        }

        public void Dispose()
        {
        }

        private void spIntegrationTime_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // IsError checks txtIntegrationTime whether or not it is shown, so a collapsed panel
            // could leave the tab flagged forever. ClearInvalid drops the stale error, and
            // UpdateTarget reloads the box from the bound value.
            if ((sender as StackPanel).Visibility == Visibility.Collapsed)
            {
                if (Validation.GetHasError(this.txtIntegrationTime))
                {
                    Validation.ClearInvalid(this.txtIntegrationTime.GetBindingExpression(TextBox.TextProperty));
                    this.txtIntegrationTime.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
                    CheckForError();
                }
            }
        }

        /// <summary>
        /// This does the same for the pulse count box. Its error would otherwise keep IsError true
        /// while the panel is hidden.
        /// </summary>
        private void spNumberOfPulses_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((sender as StackPanel).Visibility == Visibility.Collapsed)
            {
                if (Validation.GetHasError(this.txtNrOfPulses))
                {
                    Validation.ClearInvalid(this.txtNrOfPulses.GetBindingExpression(TextBox.TextProperty));
                    this.txtNrOfPulses.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
                    CheckForError();
                }
            }
        }

        private void txtIntegrationTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text is pushed to the source only when the box has no validation error, so an
            // invalid entry is not pushed again. The error state is recomputed either way.
            if (!Validation.GetHasError(this.txtIntegrationTime))
            {
                this.txtIntegrationTime.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
            CheckForError();
        }
    }
}
