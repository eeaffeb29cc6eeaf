/*
 * Settings pane for the PMT sensitivity options. The constructor wraps the pane view model in a
 * PMT view model, which serves as the DataContext and holds the shared IsError flag. It copies the
 * lower and upper limits from the sensitivity settings into the text-box validators and publishes
 * this tab's help parameters to the pane view model. IsError combines the validation state of
 * seven text boxes into that flag. It runs on every text change, after the reading-height limit
 * changes, when certain panels collapse, and whenever the host asks through
 * IsUserControlInErrorState.
 */
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.ParadigmPlugIn.Settings;

using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Readers.SettingsUI;
using System.Globalization;
using GALRARIX.Utilities;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System.Windows.Controls.Primitives;
using SoftMaxPro.Readers;
using SoftMaxPro.FilterMaxPlugIn.Utilities;

namespace SoftMaxPro.FilterMaxPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for FilterMaxPMTSettingsUI.xaml
    /// </summary>
    public partial class FilterMaxPMTSettingsUI : UserControl, ISettingsUserControl
    {
        /// <summary>
        /// Set from an `as` cast in the constructor, so it is null when the pane's sensitivity
        /// settings are not ParadigmPMTSettings, and the limit reads that follow would then throw
        /// NullReferenceException.
        /// </summary>
        private ParadigmPMTSettings mSensSettings;
        private ParadigmFluorescencePMTSettingsViewModel mPMTSettingsVC;
        private MaxlineSettingsPaneViewModel mViewModel;
        private ParameterSuite mHelpInformationParameterSuite;

        public FilterMaxPMTSettingsUI(MaxlineSettingsPaneViewModel settingsModel)
        {
            mViewModel = settingsModel;
            // Besides being the binding source, this view model stores the IsError flag and
            // supplies the reading-height limits used below.
            mPMTSettingsVC = new ParadigmFluorescencePMTSettingsViewModel(settingsModel);
            InitializeComponent();

            mSensSettings = settingsModel.Settings.SensitivitySettings as ParadigmPMTSettings;

            // Limits reach the validators as current-culture strings. The "0.0############"
            // pattern keeps at least one decimal and drops trailing zeros, so 5 becomes "5.0" and
            // 0.25 becomes "0.25" (or "0,25" where the culture uses a comma).
            mIntegrationTimeValidator.MaximumValue = mSensSettings.IntegrationTimeMax.ToString("0.0############", CultureInfo.CurrentCulture);
            mIntegrationTimeValidator.MinimumValue = mSensSettings.IntegrationTimeMin.ToString("0.0############", CultureInfo.CurrentCulture);
            mIntegrationTimeSecondValidator.MaximumValue = mSensSettings.IntegrationTimeSecondMax.ToString("0.0############", CultureInfo.CurrentCulture);
            mIntegrationTimeSecondValidator.MinimumValue = mSensSettings.IntegrationTimeSecondMin.ToString("0.0############", CultureInfo.CurrentCulture);
            mExcitationTimeValidator.MaximumValue = mSensSettings.ExcitationTimeMax.ToString("0.0############", CultureInfo.CurrentCulture);
            mExcitationTimeValidator.MinimumValue = mSensSettings.ExcitationTimeMin.ToString("0.0############", CultureInfo.CurrentCulture);
            mMeasurementDelayValidator.MaximumValue = mSensSettings.MeasurementDelayMax.ToString("0.0############", CultureInfo.CurrentCulture);
            mMeasurementDelayValidator.MinimumValue = mSensSettings.MeasurementDelayMin.ToString("0.0############", CultureInfo.CurrentCulture);
            mMeasurementDelaySecondValidator.MaximumValue = mSensSettings.MeasurementDelaySecondMax.ToString("0.0############", CultureInfo.CurrentCulture);
            mMeasurementDelaySecondValidator.MinimumValue = mSensSettings.MeasurementDelaySecondMin.ToString("0.0############", CultureInfo.CurrentCulture);
            // The pulse count is formatted without a pattern, so it gets no forced decimal place.
            mNrOfPulsesValidator.MaximumValue = mSensSettings.NrOfPulsesMax.ToString(CultureInfo.CurrentCulture);
            mNrOfPulsesValidator.MinimumValue = mSensSettings.NrOfPulsesMin.ToString(CultureInfo.CurrentCulture);

            // Reading-height limits come from the view model rather than the settings object, and
            // the maximum can change later (see the PropertyChanged handler below).
            mReadHeightValidator.MaximumValue = mPMTSettingsVC.MaxReadingHeight.ToString("0.0############", CultureInfo.CurrentCulture);
            mReadHeightValidator.MinimumValue = mPMTSettingsVC.MinReadingHeight.ToString("0.0############", CultureInfo.CurrentCulture);

            DataContext = mPMTSettingsVC;

            HelpInformationParameterSuite = GetHelpInformation();

            // Only changes to MaxReadingHeight are handled here; the minimum keeps the value set
            // in the constructor.
            mPMTSettingsVC.PropertyChanged += (sender, args) => 
            {
                if (args.PropertyName == "MaxReadingHeight")
                    UpdateValidatorWithMaxReadingHeight();
            };


        }

        /// <summary>
        /// Validators do not react to a new limit on their own. Pushing the current text back to
        /// its source forces the rules to run again against the new maximum. For example, a height
        /// of 12 that passed under a maximum of 15 fails once the maximum drops to 10, and
        /// CheckForError then copies that into IsError.
        /// </summary>
        private void UpdateValidatorWithMaxReadingHeight()
        {
            mReadHeightValidator.MaximumValue = mPMTSettingsVC.MaxReadingHeight.ToString
                ("0.0############", CultureInfo.CurrentCulture);
            txtReadingHeight.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            CheckForError();
        }

        /// <summary>
        /// Write-only: assigning it also gives the pane view model this tab's help parameters.
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        private ParameterSuite GetHelpInformation()
        {
            return SoftMaxPro.FilterMaxPlugIn.Utilities.ResourceHelper.
                GetHelpParameterSuiteForSettingsTab(ReaderSettingsTabType.PmtOptics, mViewModel.Settings);
        }

        /// <summary>
        /// Sets IsError as well as returning it; callers such as CheckForError rely on this side
        /// effect to keep the view model's flag current.
        /// </summary>
        private bool IsError()
        {
            if (Validation.GetHasError(txtNrOfPulses) || Validation.GetHasError(txtExcitationTime) ||
                Validation.GetHasError(txtMeasurementDelay) || Validation.GetHasError(txtIntegrationTime) ||
                Validation.GetHasError(txtMeasurementDelaySecond) || Validation.GetHasError(txtIntegrationTimeSecond) ||
                Validation.GetHasError(txtReadingHeight))
            {
                mPMTSettingsVC.IsError = true;
            }
            else
                mPMTSettingsVC.IsError = false;
            return mPMTSettingsVC.IsError;
        }

        private void CheckForError()
        {
            IsError();
        }

        private void SetToolTip(DoubleRangeValidationRule rule, System.Windows.Controls.TextBox txtBox)
        {
            txtBox.ToolTip = rule.Validate(txtBox.Text, System.Globalization.CultureInfo.CurrentCulture).ErrorContent;
        }

        #region ISettingsUserControl Members

        /// <summary>
        /// The error string is always empty; only the boolean from IsError carries the result.
        /// </summary>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            return IsError();
        }



        #endregion

        private void anyTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckForError();
        }

        /// <summary>
        /// Refresh validation state when the control is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtNrOfPulses.Text = this.txtNrOfPulses.Text;
            this.txtExcitationTime.Text = this.txtExcitationTime.Text;
            this.txtMeasurementDelay.Text = this.txtMeasurementDelay.Text;
            this.txtIntegrationTime.Text = this.txtIntegrationTime.Text;
            this.txtMeasurementDelaySecond.Text = this.txtMeasurementDelaySecond.Text;
            this.txtIntegrationTimeSecond.Text = this.txtIntegrationTimeSecond.Text;
        }

        public void Dispose()
        {

        }

        /// <summary>
        /// Only reacts when the panel's own Visibility is Collapsed. Clearing the error and then
        /// calling UpdateTarget throws away the invalid text and reloads the bound value. Without
        /// this, a field the user can no longer see would keep the pane in error. CheckForError
        /// then recomputes the flag.
        /// </summary>
        private void spIntegrationTime_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((sender as StackPanel).Visibility == Visibility.Collapsed)
            {
                    if (Validation.GetHasError(txtIntegrationTime))
                    {
                        Validation.ClearInvalid(txtIntegrationTime.GetBindingExpression(TextBox.TextProperty));
                        txtIntegrationTime.GetBindingExpression(TextBox.TextProperty).UpdateTarget();

                        CheckForError();
                    }
            }
        }

        /// <summary>
        /// Same clear-and-reload step as the integration-time panel, applied to the pulse-count
        /// box.
        /// </summary>
        private void spNumberOfPulses_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((sender as StackPanel).Visibility == Visibility.Collapsed)
            {
                if (Validation.GetHasError(txtNrOfPulses))
                {
                    Validation.ClearInvalid(txtNrOfPulses.GetBindingExpression(TextBox.TextProperty));
                    txtNrOfPulses.GetBindingExpression(TextBox.TextProperty).UpdateTarget();

                    CheckForError();
                }
            }
        }

        /// <summary>
        /// Same clear-and-reload step, applied to the reading-height box.
        /// </summary>
        private void spReadHeight_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((sender as StackPanel).Visibility == Visibility.Collapsed)
            {
                if (Validation.GetHasError(txtReadingHeight))
                {
                    Validation.ClearInvalid(txtReadingHeight.GetBindingExpression(TextBox.TextProperty));
                    txtReadingHeight.GetBindingExpression(TextBox.TextProperty).UpdateTarget();

                    CheckForError();
                }
            }
        }
    }
}
