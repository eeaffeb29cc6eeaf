/*
 * Shows the PMT optics sensitivity settings for the LMB reader, bound to a sensitivity view model
 * that wraps the pane view model. At construction it sets numeric validator ranges from the LMB
 * sensitivity settings and passes the PMT optics help information to the pane view model. Text
 * edits and PMT gain selection changes call CheckForError, which recomputes the error state and
 * stores it on the sensitivity view model. When the view model's MaxReadingHeight changes, the
 * reading height limit is reset and that box is validated again. The host reads the error state
 * through ISettingsUserControl.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.SettingsViewController;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
#pragma warning disable 1591,1573

namespace SoftMaxPro.LMBPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for LmbPMTSettingsUI.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Class inherits from base that does the majority of the work."), SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "UserControl already IDisposable."), SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "Used to intialize this dialog."), SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "No workaround for WPF based settings uis defined")]
    public sealed partial class LmbPMTSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        private readonly LmbSensitivitySettings mSensSettings;
        private readonly LmbSensitivitySettingsViewModel mSensSettingsVm;
        private readonly LMBSettingsPaneViewModel mViewModel;
        private ParameterSuite mHelpInformationParameterSuite;
        private bool disposed = false;


        /// <summary>
        /// Initializes a new instance of LmbPMTSettingsUI
        /// </summary>
        /// <param name="settingsModel">Settings pane view model</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "InitializeComponent is a compiler generated method")]
        public LmbPMTSettingsUI(LMBSettingsPaneViewModel settingsModel)
        {
            mViewModel = settingsModel;
            mSensSettingsVm = new LmbSensitivitySettingsViewModel(settingsModel);
            // The validators and text boxes used below come from the markup loaded here, so
            // SetValidatorRanges and the handler must come after this call.
            InitializeComponent();

            // The as cast gives null when the settings are of another type; SetValidatorRanges
            // then sets only the reading height range.
            mSensSettings = mViewModel.Settings.SensitivitySettings as LmbSensitivitySettings;
            SetValidatorRanges();

            DataContext = mSensSettingsVm;
            HelpInformationParameterSuite = GetHelpInformation();

            // Only MaxReadingHeight changes are handled; every other property change is ignored
            // here.
            mSensSettingsVm.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "MaxReadingHeight")
                {
                    UpdateValidatorWithMaxReadingHeight();
                }
            };
        }

        private void UpdateValidatorWithMaxReadingHeight()
        {
            // While the reading height box is hidden, its validator keeps its previous maximum.
            if (mSensSettingsVm.ReadingHeightVisibility != Visibility.Visible)
            {
                return;
            }

            // The format keeps at least one decimal and up to thirteen, in the current culture: 3
            // becomes "3.0" and 12.25 stays "12.25".
            mReadHeightValidator.MaximumValue = mSensSettingsVm.MaxReadingHeight.ToString(@"0.0############", CultureInfo.CurrentCulture);
            // Pushing the current text through the binding again reruns its validation against the
            // new maximum; without this, a value typed earlier keeps its old valid or invalid
            // state.
            txtReadingHeight.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            CheckForError();
        }
        
        private bool IsError()
        {
            // The first three boxes are always checked; the others count only while visible, so a
            // hidden box with a stale error does not block the pane. The pane's own PMT optics
            // error is checked as well.
            if (
                Validation.GetHasError(textFlashesPerRead)
                 || Validation.GetHasError(txtIntegrationTime)
                 || Validation.GetHasError(txtReadingHeight)
                 || (mTextPMTGain.IsVisible && Validation.GetHasError(mTextPMTGain))
                 || (txtExcitationTime.IsVisible && Validation.GetHasError(txtExcitationTime))
                 || (txtIntegrationTimeSecond.IsVisible && Validation.GetHasError(txtIntegrationTimeSecond))
                 || (txtMeasurementDelay.IsVisible && Validation.GetHasError(txtMeasurementDelay))
                  || (txtMeasurementDelaySecond.IsVisible && Validation.GetHasError(txtMeasurementDelaySecond))
                 || mViewModel.IsPmtOpticsInError)
            {
                mSensSettingsVm.IsError = true;
            }
            else
            {
                mSensSettingsVm.IsError = false;
            }
            // Returns the value just stored, so callers and bindings on IsError agree.
            return mSensSettingsVm.IsError;
        }

        private void CheckForError()
        {
            IsError();
        }

        /// <summary>
        /// Write-only: it keeps the suite and also hands it to the pane view model.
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
            // Looks up the resource key for the PMT optics tab and builds the help suite for the
            // current settings.
            return mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(Readers.ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.PmtOptics], mViewModel.Settings);
        }

        private void SetValidatorRanges()
        {
            // These ranges depend on the LMB settings, so they are set only when the cast in the
            // constructor succeeded.
            if (null != mSensSettings)
            {
                // Integration
                mIntegrationTimeValidator.MaximumValue = mSensSettings.IntegrationTimeMax.ToString(@"0.0############", CultureInfo.CurrentCulture);
                mIntegrationTimeValidator.MinimumValue = mSensSettings.IntegrationTimeMin.ToString(@"0.0############", CultureInfo.CurrentCulture);

                // Manual PMT Gain Validators
                mManualPmtGainValidator.MinimumValue = LmbSensitivitySettingsViewModel.PmtVoltageMedium.ToString(CultureInfo.CurrentCulture);
                mManualPmtGainValidator.MaximumValue = MaxlineSensitivitySettingsViewModel.PmtVoltageMaximum.ToString(CultureInfo.CurrentCulture);

                // Flashes per read
                mFlashesPerReadValidator.MaximumValue = mSensSettings.MaximumFlashesPerRead.ToString(CultureInfo.CurrentCulture);

                // Integration Time 2
                mIntegrationTimeSecondValidator.MinimumValue = mSensSettings.IntegrationTimeSecondMin.ToString(@"0.0############", CultureInfo.CurrentCulture);
                mIntegrationTimeSecondValidator.MaximumValue = mSensSettings.IntegrationTimeSecondMax.ToString(@"0.0############", CultureInfo.CurrentCulture);

                // Measurement Delay
                mMeasurementDelayValidator.MinimumValue = mSensSettings.MeasurementDelayMin.ToString(@"0.0############", CultureInfo.CurrentCulture);
                mMeasurementDelayValidator.MaximumValue = mSensSettings.MeasurementDelayMax.ToString(@"0.0############", CultureInfo.CurrentCulture);

                // Measurement Delay Second
                mMeasurementDelaySecondValidator.MinimumValue = mSensSettings.MeasurementDelaySecondMin.ToString(@"0.0############", CultureInfo.CurrentCulture);
                mMeasurementDelaySecondValidator.MaximumValue = mSensSettings.MeasurementDelaySecondMax.ToString(@"0.0############", CultureInfo.CurrentCulture);

                // Excitation Time
                mExcitationTimeValidator.MinimumValue = mSensSettings.ExcitationTimeMin.ToString(@"0.0############", CultureInfo.CurrentCulture);
                mExcitationTimeValidator.MaximumValue = mSensSettings.ExcitationTimeMax.ToString(@"0.0############", CultureInfo.CurrentCulture);
            }

            // Reading height
            mReadHeightValidator.MaximumValue = mSensSettingsVm.MaxReadingHeight.ToString(@"0.0############", CultureInfo.CurrentCulture);
            mReadHeightValidator.MinimumValue = mSensSettingsVm.MinReadingHeight.ToString(@"0.0############", CultureInfo.CurrentCulture);
        }

        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            // The error text is always empty; callers learn only whether an error exists.
            errorString = string.Empty;
            return IsError();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
        }

        private void anyTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every edit in a box wired to this handler recomputes the full error state.
            CheckForError();
        }

        private void mComboPMTGain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CheckForError();
        }
    }
}
