using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// Interaction logic for EmissionSweepUI.xaml
    /// </summary>
    public partial class EmissionSweepUI : UserControl, ISettingsUserControl, IDisposable
    {
        #region Properties

        /// <summary>
        /// DP with indication if the window is in error state
        /// </summary>
        public static readonly DependencyProperty IsErrorProperty = DependencyProperty.Register("IsError", typeof(bool), typeof(EmissionSweepUI), new FrameworkPropertyMetadata(true));

        #endregion Properties

        #region Data Members

        /// <summary>
        /// Null if the reader settings do not hold fluorescence spectrum wavelength settings, in
        /// which case the constructor fails when it reads CutoffFilterType.
        /// </summary>
        private MaxlineFluorescenceSpectrumWavelengthSettings mMaxlineFluorescenceSpectrumWavelengthSettings;
        /// <summary>
        /// Starts false so the first call to UpdateStepValidationRanges only sets it and returns
        /// without narrowing the step range.
        /// </summary>
        private bool mInitialized;
        private ParameterSuite mEmissionSweepParameterSuite;
        private MaxlineSettingsPaneViewModel mMaxlineSettingsPaneViewModel;

        #endregion Data Members

        #region Construction

        /// <summary>
        /// Initializes a new instance of the EmissionSweepUI class.
        /// </summary>
        /// <param name="readerSettings">
        /// The MaxlineSettings, set by the derived class and Re-acquired on ReactToChanges
        /// where childClass implements the ReactToChanges.
        /// </param>
        /// <param name="wavelengthParameterSuite"> wavelength settings of the experiment</param>
        /// <param name="maxlineSettingsPaneViewModel">The settings pane view model whose summary is refreshed on changes.</param>
        public EmissionSweepUI(ISMPReaderSettings readerSettings, ParameterSuite wavelengthParameterSuite, MaxlineSettingsPaneViewModel maxlineSettingsPaneViewModel)
        {
            mMaxlineSettingsPaneViewModel = maxlineSettingsPaneViewModel;
            mEmissionSweepParameterSuite = wavelengthParameterSuite;
            // The as cast yields null for any other wavelength settings type; every later use
            // assumes this type.
            mMaxlineFluorescenceSpectrumWavelengthSettings = readerSettings.WavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings;

            // The named validators and controls exist only after InitializeComponent, so the
            // validator setup has to follow it.
            this.InitializeComponent();
            var emissionCutoff = new EmissionCutoff(mMaxlineFluorescenceSpectrumWavelengthSettings.CutoffFilterType);
            this.mFilter.ItemsSource = emissionCutoff.GetFilterNames();
            this.DataContext = mMaxlineFluorescenceSpectrumWavelengthSettings;
            // Bounds are assigned after the DataContext is set; until then the validators hold
            // their own defaults.
            InitializeValidationValuesToValidators();
        }

        private void InitializeValidationValuesToValidators()
        {
            mExcitationValidator.MinExcitationRange = mMaxlineFluorescenceSpectrumWavelengthSettings.ExcitationMin;
            mExcitationValidator.MaxExcitationRange = mMaxlineFluorescenceSpectrumWavelengthSettings.ExcitationMax;
            mStartValidator.MinStartRange = mMaxlineFluorescenceSpectrumWavelengthSettings.EmissionMin;
            mStartValidator.MaxStartRange = mMaxlineFluorescenceSpectrumWavelengthSettings.EmissionMax;
            mStopValidator.MinStopRange = mMaxlineFluorescenceSpectrumWavelengthSettings.EmissionMin;
            mStopValidator.MaxStopRange = mMaxlineFluorescenceSpectrumWavelengthSettings.EmissionMax;
            // The step bounds start from the current start and stop wavelengths, truncated to int,
            // and are narrowed as those fields change. For example, start 400.0 and stop 600.0
            // give a step range of 400 to 600.
            mStepValidator.MinStepRange = (int)mMaxlineFluorescenceSpectrumWavelengthSettings.StartWavelength;
            mStepValidator.MaxStepRange = (int)mMaxlineFluorescenceSpectrumWavelengthSettings.StopWavelength;
        }

        #endregion Construction
        
        #region Is Error
        /// <summary>
        /// Gets or sets a value indicating whether this dialog is correctly filled out
        /// </summary>
        public bool IsError
        {
            get
            {
                return (bool)GetValue(IsErrorProperty);
            }
            set
            {
                SetValue(IsErrorProperty, value);
            }
        }

        #endregion Is Error

        #region Event Handling

        /// <summary>
        /// Return true if start or stop is in error state, else false
        /// </summary>
        /// <returns>Returns true if start or end is wrong, else false.</returns>
        private bool IsStartOrStopInErrorState()
        {
            if (Validation.GetHasError(this.mStart) || Validation.GetHasError(this.mStop))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Return true if start is in error state, else false
        /// </summary>
        /// <returns>Returns true if start is wrong, else false.</returns>
        private bool IsStartInErrorState()
        {
            if (Validation.GetHasError(this.mStart))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Validate the Stop and Step, called when the start is changed
        /// </summary>
        private void UpdateStopAndStepValidators()
        {
            // The stop and step bindings are revalidated once before the error flags are read and
            // once after they are set. The second pass lets the validators see the new start
            // state.
            this.mStop.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            this.mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            this.mStopValidator.StartInErrorState = this.IsStartInErrorState();
            this.mStepValidator.StartOrStopInErrorState = this.IsStartOrStopInErrorState();
            this.mStop.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            this.mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }

        /// <summary>
        /// Updates the Step Validation Ranges.
        /// </summary>
        private void UpdateStepValidationRanges()
        {
            if (!this.mInitialized)
            {
                this.mInitialized = true;
                return;
            }

            if (!Validation.GetHasError(this.mStart))
            {
                // int.Parse runs only when the start box has no validation error, since invalid
                // text could otherwise throw a FormatException.
                this.mStepValidator.MinStepRange = int.Parse(this.mStart.Text, CultureInfo.CurrentCulture);
                this.mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }

            if (!Validation.GetHasError(this.mStop))
            {
                this.mStepValidator.MaxStepRange = int.Parse(this.mStop.Text, CultureInfo.CurrentCulture);
                this.mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
        }

        /// <summary>
        /// handle the text changed event on the start textbox
        /// </summary>
        /// <param name="sender">
        /// Standard parameter indicating what object is calling this method
        /// Unused in this method.
        /// </param>
        /// <param name="e">
        /// Standard parameter giving associated information (unused).
        /// </param>
        private void textBoxStart_TextChanged(object sender, TextChangedEventArgs e)
        {
            // User interface works off the user's choice.  These settings update when the choice is validated.
            if (!Validation.GetHasError(this.mStart))
            {
                // The start value feeds both the step minimum and the stop validator's reference
                // start, so a new start immediately re-checks stop and step.
                this.mStepValidator.MinStepRange = int.Parse(this.mStart.Text, CultureInfo.CurrentCulture);
                this.mStopValidator.StartValue = int.Parse(this.mStart.Text, CultureInfo.CurrentCulture);
                this.UpdateStopAndStepValidators();
                // The parameter suite is optional; when it is null, edits change only the bound
                // settings and the summary is not refreshed.
                if (this.mEmissionSweepParameterSuite != null)
                {
                    ParameterSuite.UpdateParameterValue(this.mEmissionSweepParameterSuite, ReadersCommon.Properties.Resources.SweepStartID, this.mStart.Text);
                    mMaxlineSettingsPaneViewModel.RefreshSettingsSummary();
                }
            }
            
            // This runs even when start is invalid, so stop and step pick up the start error state
            // and report it.
            this.UpdateStopAndStepValidators();
            this.UpdateStepValidationRanges();
            this.CheckForError();
        }

        /// <summary>
        /// handle the text changed event on the stop textbox
        /// </summary>
        /// <param name="sender">
        /// Standard parameter indicating what object is calling this method
        /// Unused in this method.
        /// </param>
        /// <param name="e">
        /// Standard parameter giving associated information (unused).
        /// </param>
        private void textBoxStop_TextChanged(object sender, TextChangedEventArgs e)
        {
            // User interface works off the user's choice.  These settings update when the choice is validated.
            if (!Validation.GetHasError(this.mStop))
            {
                // A valid stop becomes the upper bound for step; an invalid stop instead marks
                // step as depending on an error.
                this.mStepValidator.MaxStepRange = int.Parse(this.mStop.Text, CultureInfo.CurrentCulture);
                this.mStepValidator.StartOrStopInErrorState = this.IsStartOrStopInErrorState();
                this.mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                if (this.mEmissionSweepParameterSuite != null)
                {
                    ParameterSuite.UpdateParameterValue(this.mEmissionSweepParameterSuite, ReadersCommon.Properties.Resources.SweepStopID, this.mStop.Text);
                    mMaxlineSettingsPaneViewModel.RefreshSettingsSummary();
                }
            }
            else
            {
                // Step is revalidated here so it shows an error while stop is invalid, even if the
                // step text itself did not change.
                this.mStepValidator.StartOrStopInErrorState = true;
                this.mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }

            this.UpdateStepValidationRanges();
            this.CheckForError();
        }

        /// <summary>
        /// handle the text changed event on the step textbox 
        /// </summary>
        /// <param name="sender">
        /// Standard parameter indicating what object is calling this method
        /// </param>
        /// <param name="e">
        /// Standard parameter giving associated information (unused).
        /// </param>
        private void textBoxStep_TextChanged(object sender, TextChangedEventArgs e)
        {
            // User interface works of of the user's choice.  These settings update when the choice is validated.
            if (!Validation.GetHasError(this.mStep))
            {
                if (this.mEmissionSweepParameterSuite != null)
                {
                    ParameterSuite.UpdateParameterValue(this.mEmissionSweepParameterSuite, ReadersCommon.Properties.Resources.SweepStepID, this.mStep.Text);
                    mMaxlineSettingsPaneViewModel.RefreshSettingsSummary();
                }
            }

            this.CheckForError();
        }

        /// <summary>
        /// handle the text changed event on the excitation textbox 
        /// </summary>
        /// <param name="sender">
        /// Standard parameter indicating what object is calling this method
        /// </param>
        /// <param name="e">
        /// Standard parameter giving associated information (unused).
        /// </param>
        private void textBoxExcitation_TextChanged(object sender, TextChangedEventArgs e)
        {
            // User interface works of of the user's choice.  These settings update when the choice is validated.
            if (!Validation.GetHasError(this.mExcitation))
            {
                if (this.mEmissionSweepParameterSuite != null)
                {
                    ParameterSuite.UpdateParameterValue(this.mEmissionSweepParameterSuite, ReadersCommon.Properties.Resources.SweepFixedID, this.mExcitation.Text);
                    mMaxlineSettingsPaneViewModel.RefreshSettingsSummary();
                }
            }

            this.CheckForError();
        }

        private void CheckForError()
        {
            // All four wavelength fields are checked together, so IsError stays true until every
            // one of them validates.
            if (Validation.GetHasError(this.mStart) || Validation.GetHasError(this.mStop) || Validation.GetHasError(this.mStep) || Validation.GetHasError(this.mExcitation))
            {
                this.IsError = true;
            }
            else
            {
                this.IsError = false;
            }
        }
        #endregion

        #region Implements - ISettingsUserControl

        /// <summary>
        /// The is user control in error state.
        /// </summary>
        /// <param name="errorString">
        /// The error string.
        /// </param>
        /// <returns>
        /// The is user control in error state.
        /// </returns>
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            if (Validation.GetHasError(this.mStart) || Validation.GetHasError(this.mStop) || Validation.GetHasError(this.mStep) || Validation.GetHasError(this.mExcitation))
            {
                return true;
            }

            return false;
        }
        #endregion
        #region Dispose Pattern
        private bool disposed;
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    UnsubscribeEvents();
                }
            }
            disposed = true;
        }

        #endregion //End Dispose Pattern

        private static void UnsubscribeEvents()
        {
        }

        private void mFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.mEmissionSweepParameterSuite != null)
            {
                // This assumes an item is selected; SelectedItem is null when the selection is
                // cleared, and ToString would then throw.
                ParameterSuite.UpdateParameterValue(this.mEmissionSweepParameterSuite, ReadersCommon.Properties.Resources.SweepCutoffID, mFilter.SelectedItem.ToString());
                mMaxlineSettingsPaneViewModel.RefreshSettingsSummary();
            }
            // The event is marked handled so the selection change does not bubble up to enclosing
            // selectors such as a parent tab control.
            e.Handled = true;
        }
    }
}
