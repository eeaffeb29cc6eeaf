/*
 * Edits an excitation sweep: start, stop and step wavelengths, a fixed emission wavelength, a
 * cutoff filter choice and an excitation filter choice. Each text-change handler reads the box's
 * WPF validation state and moves the range validators to match: the step is bounded by start and
 * stop, and the emission minimum sits above the sweep stop by the detect method's minimum spread.
 * It then copies accepted text into the parameter suite and asks the pane view model to refresh
 * its summary. IsError is recomputed from all four boxes after every edit.
 */
using System;
using System.Windows;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsUI;
using WavelengthControl = SoftMaxPro.Readers.SettingsUI.WavelengthControl;
using System.Windows.Controls;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Readers.SettingsModel;
using System.Globalization;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Constants;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
	/// <summary>
	/// Interaction logic for ParadigmExcitationSweepUI.xaml
	/// </summary>
	public partial class ParadigmExcitationSweepUI : UserControl, ISettingsUserControl, IDisposable
	{
		/// <summary>
		/// Registered under the name "Emission". Its change callback keeps the settings model's
		/// emission value, and the cutoff filter when auto cutoff is checked, in step with this
		/// property.
		/// </summary>
		public static readonly DependencyProperty ExcitationOrEmissionProperty =
			DependencyProperty.Register("Emission", typeof(int), typeof(ParadigmExcitationSweepUI), new FrameworkPropertyMetadata(0, OnExcitationOrEmissionChanged));
		/// <summary>
		/// Defaults to true, so the control reads as in error until an edit handler recomputes it.
		/// </summary>
		public static readonly DependencyProperty IsErrorProperty =
			DependencyProperty.Register("IsError", typeof(bool), typeof(ParadigmExcitationSweepUI), new FrameworkPropertyMetadata(true));
        /// <summary>
        /// Hidden by default; only UpdateOptimumSpreadVisibilityWarning changes it.
        /// </summary>
        public static readonly DependencyProperty ExEmSpreadWarningVisibleProperty =
           DependencyProperty.Register("ExEmSpreadWarningVisible", typeof(Visibility), typeof(ParadigmExcitationSweepUI), new FrameworkPropertyMetadata(Visibility.Hidden));
		/// <summary>
		/// Settings model cast from the reader settings; the constructor also makes it the
		/// DataContext for most bindings.
		/// </summary>
		private ParadigmTuneSpectrumWavelengthSettings mSpectrumWavelengthSettings;
		/// <summary>
		/// May be null; every write to it is guarded by a null check.
		/// </summary>
		private ParameterSuite mExcitationSweepParameterSuite;
        /// <summary>
        /// Used only to reach DetectMethod for spread and emission limits.
        /// </summary>
        private readonly ParadigmSettings mSettings;
		private ParadigmSettingsPaneViewModel mParadigmSettingsPaneViewModel;

		public bool IsError
		{
			get { return (bool)GetValue(IsErrorProperty); }
			set { SetValue(IsErrorProperty, value); }
		}

		public int ExcitationOrEmission
		{
			get { return (int)GetValue(ExcitationOrEmissionProperty); }
			set { SetValue(ExcitationOrEmissionProperty, value); }
		}

		public Visibility ExEmSpreadWarningVisible
		{
			get { return (Visibility)GetValue(ExEmSpreadWarningVisibleProperty); }
			set { SetValue(ExEmSpreadWarningVisibleProperty, value); }
		}

        public string OptimumSpreadWarning
        {
            get
            {
                var d = mSettings.DetectMethod as Apex.Extensibility.Interfaces.ITunableWL;
                // Fills the resource text with the detect method's optimum spread, or with 40 when
                // the detect method is not ITunableWL.
                return string.Format(SoftMaxPro.ParadigmPlugIn.Properties.Resources.OptimumSpreadWarning, d != null ? d.OptimumSpread : 40);
            }
        }


		/// <summary>
		/// WPF calls this static callback on each value change; it forwards to the instance that
		/// changed.
		/// </summary>
		private static void OnExcitationOrEmissionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ParadigmExcitationSweepUI)d).OnExcitationOrEmissionChanged(e);
		}

		protected virtual void OnExcitationOrEmissionChanged(DependencyPropertyChangedEventArgs e)
		{
			// The new value arrives boxed, so it is converted with the invariant culture before
			// the filter lookup.
			if (mAutoCutoffCheck.IsChecked == true)
			{
				UpdateCutoffFilter(Convert.ToInt32(e.NewValue, CultureInfo.InvariantCulture));
			}

			// Writes the property back into the settings model, so the model follows the emission
			// box.
			mSpectrumWavelengthSettings.EmissionValue = ExcitationOrEmission;
		}

		/// <summary>
		/// Asks a fresh list of available cutoff filters for the name matching the wavelength and
		/// selects it in the combo. A changed selection raises mFilter_SelectionChanged, which
		/// writes the cutoff to the parameter suite.
		/// </summary>
		private void UpdateCutoffFilter(int excitationOrEmission)
		{
			var filter = new EmissionCutoff(EmissionCutoff.CutoffFilterType.AvailableFilters);
			var filterName = filter.GetFilterName(excitationOrEmission);

			mFilter.SelectedValue = filterName;
			mParadigmSettingsPaneViewModel.RefreshSettingsSummary();
        }
        /// <summary>
        /// The first UpdateStepValidationRanges call only sets this flag; only later calls touch
        /// the step range.
        /// </summary>
        bool mInitialized = false;
        #region Constructor

        /// <summary>
        /// The three fields are assigned before InitializeComponent and before ExcitationOrEmission
        /// is set. The change callback and the handlers it triggers read these fields.
        /// </summary>
        public ParadigmExcitationSweepUI(IMaxlineSettings readerSettings, ParameterSuite wavelengthParameterSuite, ParadigmSettingsPaneViewModel paradigmSettingsPaneViewModel)
		{
			mParadigmSettingsPaneViewModel = paradigmSettingsPaneViewModel;
            mExcitationSweepParameterSuite = wavelengthParameterSuite;
			mSettings = readerSettings as ParadigmSettings;
            mSpectrumWavelengthSettings = readerSettings.WavelengthSettings as ParadigmTuneSpectrumWavelengthSettings;

            InitializeComponent();

			var filter = new EmissionCutoff(EmissionCutoff.CutoffFilterType.AvailableFilters);
			// Items are loaded before the emission value is set, so UpdateCutoffFilter can select
			// an existing name.
			mFilter.ItemsSource = filter.GetFilterNames();

			// Set before DataContext. Any value other than the default 0 runs the change callback,
			// which writes the same value back to the model and, if auto cutoff is checked,
			// selects a filter.
			ExcitationOrEmission = (int)mSpectrumWavelengthSettings.EmissionValue;
			DataContext = mSpectrumWavelengthSettings;
			// The emission box and the warning text bind to this control's dependency properties,
			// not to the settings model.
			mEmission.DataContext = this;
			tbWarning.DataContext = this;

			InitializeValidationValuesToValidators();
		}

        /// <summary>
        /// Seeds each validator from the settings. Emission, start and stop get the instrument
        /// limits, and step gets the current start and stop. For example, start 300 and stop 400
        /// bound the step validator to 300 and 400.
        /// </summary>
        private void InitializeValidationValuesToValidators()
        {
            mEmissionValidator.MinEmissionRange = mSpectrumWavelengthSettings.EmissionMin;
            mEmissionValidator.MaxEmissionRange = mSpectrumWavelengthSettings.EmissionMax;
            mStartValidator.MinStartRange = mSpectrumWavelengthSettings.ExcitationMin;
            mStartValidator.MaxStartRange = mSpectrumWavelengthSettings.ExcitationMax;
            mStopValidator.MinStopRange = mSpectrumWavelengthSettings.ExcitationMin;
            mStopValidator.MaxStopRange = mSpectrumWavelengthSettings.ExcitationMax;
            mStepValidator.MinStepRange = (int)mSpectrumWavelengthSettings.ExcitationStart;
            mStepValidator.MaxStepRange = (int)mSpectrumWavelengthSettings.ExcitationStop;
        }
        #endregion

        #region EVENTS

        private void textBoxStart_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Parsing with the current culture relies on the validator having already accepted the
            // text as a number.
            if (!Validation.GetHasError(mStart))
            {
                mStepValidator.MinStepRange = int.Parse(mStart.Text, CultureInfo.CurrentCulture);
                // The stop validator compares the stop against this start value.
                mStopValidator.StartValue = int.Parse(mStart.Text, CultureInfo.CurrentCulture);
                UpdateStopAndStepValidators();
                if (mExcitationSweepParameterSuite != null)
                {
                    ParameterSuite.UpdateParameterValue(mExcitationSweepParameterSuite, ReadersCommonResourceHelper.GetString("SweepStartID"), mStart.Text);
                    mParadigmSettingsPaneViewModel.RefreshSettingsSummary();
                }
            }
            // Runs again whatever state the start box is in, so stop and step still pick up the
            // start's error flag.
            UpdateStopAndStepValidators();

            UpdateStepValidationRanges();
            IsInError();
        }

        private void textBoxStop_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!Validation.GetHasError(mStop))
            {
                // A valid stop becomes the step validator's upper bound.
                mStepValidator.MaxStepRange = int.Parse(mStop.Text, CultureInfo.CurrentCulture);

                mStepValidator.StartOrStopInErrorState = IsStartOrStopInErrorState();

                // Forces the step box to revalidate against the new bound and error flag.
                mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();

                if (mExcitationSweepParameterSuite != null)
                {
                    ParameterSuite.UpdateParameterValue(mExcitationSweepParameterSuite, ReadersCommonResourceHelper.GetString("SweepStopID"), mStop.Text);
                    mParadigmSettingsPaneViewModel.RefreshSettingsSummary();
                }

                // The emission minimum depends on the stop, so it is recomputed after every valid
                // stop change.
                UpdateEmmisionValidator();
                UpdateOptimumSpreadVisibilityWarning();
            }
            else
            {
                // An invalid stop marks the step as unjudgeable and revalidates it.
                mStepValidator.StartOrStopInErrorState = true;
                mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }

            UpdateStepValidationRanges();
            IsInError();
        }

        private void UpdateEmmisionValidator()
        {
            var d = mSettings.DetectMethod as Apex.Extensibility.Interfaces.ITunableWL;
            if(d == null)
                return;

            // The emission minimum is the larger of the detect method's minimum emission and stop
            // plus minimum spread. With minimum emission 320, stop 400 and spread 20, the result
            // is 420.
            mEmissionValidator.MinEmissionRange = Math.Max(d.MinEmission, (int)mSpectrumWavelengthSettings.ExcitationStop + d.MinimumSpread);

            // Pushes the emission text back through its binding so the validator rechecks it
            // against the new minimum.
            mEmission.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }

        private void textBoxStep_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!Validation.GetHasError(mStep))
            {
                if (mExcitationSweepParameterSuite != null)
                {
                    ParameterSuite.UpdateParameterValue(mExcitationSweepParameterSuite, ReadersCommonResourceHelper.GetString("SweepStepID"), mStep.Text);
                    mParadigmSettingsPaneViewModel.RefreshSettingsSummary();
                }
            }
            IsInError();
        }

        /// <summary>
        /// The spread warning is refreshed here only when a parameter suite exists.
        /// </summary>
        private void textBoxEmission_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!Validation.GetHasError(mEmission))
            {
                if (mExcitationSweepParameterSuite != null)
                {
                    ParameterSuite.UpdateParameterValue(mExcitationSweepParameterSuite, ReadersCommonResourceHelper.GetString("SweepFixedID"), mEmission.Text);
                    UpdateOptimumSpreadVisibilityWarning();
                    mParadigmSettingsPaneViewModel.RefreshSettingsSummary();
                }
            }
            IsInError();
        }

        private void UpdateOptimumSpreadVisibilityWarning()
        {
            var d = mSettings.DetectMethod as Apex.Extensibility.Interfaces.ITunableWL;
            if (d == null)
                return;

            // Casts truncate both values before subtracting.
            var spread = (int)mSpectrumWavelengthSettings.EmissionValue - (int)mSpectrumWavelengthSettings.ExcitationStop;
            // The warning shows only when the spread is at least the minimum but below the
            // optimum. With stop 400, minimum 20 and optimum 40, an emission of 430 (spread 30)
            // shows it, while 450 (spread 50) and 410 (spread 10) hide it.
            ExEmSpreadWarningVisible = spread >= d.MinimumSpread && spread < d.OptimumSpread ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// IsError is true when any one of the four boxes fails validation.
        /// </summary>
        private void IsInError()
        {
            if (!Validation.GetHasError(mStart) &&
                !Validation.GetHasError(mStop) &&
                !Validation.GetHasError(mStep) && 
                !Validation.GetHasError(mEmission))
            {
                this.IsError = false;
            }
            else
            {
                this.IsError = true;
            }
        }

        private bool IsStartOrStopInErrorState()
        {
            if (Validation.GetHasError(mStart) || Validation.GetHasError(mStop))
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

        /// <summary>
        /// The first pass revalidates stop and step with the old error flags. The flags are then
        /// recomputed from the start and stop results. The second pass revalidates stop and step
        /// with the updated flags.
        /// </summary>
        private void UpdateStopAndStepValidators()
        {
            mStop.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            mStopValidator.StartInErrorState = IsStartInErrorState();
            mStepValidator.StartOrStopInErrorState = IsStartOrStopInErrorState();
            mStop.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }

        private void UpdateStepValidationRanges()
        {
            //Fire event but do not do anything on load
            if (!mInitialized)
            {
                mInitialized = true;
            }
            else
            {
                //Update the Step Range
                if (!Validation.GetHasError(mStart))
                {
                    // Each bound is applied only when its box is valid, and the step is
                    // revalidated after each change.
                    mStepValidator.MinStepRange = int.Parse(mStart.Text, CultureInfo.CurrentCulture);
                    mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                }
                //Update the Step Range
                if (!Validation.GetHasError(mStop))
                {
                    mStepValidator.MaxStepRange = int.Parse(mStop.Text, CultureInfo.CurrentCulture);
                    mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                }
            }
        }

        #endregion

        #region Event Handlers
        private void mAutoCutoffCheck_Checked(object sender, RoutedEventArgs e)
        {
            // Checking auto cutoff picks the filter for the current emission value.
            UpdateCutoffFilter((int)mSpectrumWavelengthSettings.EmissionValue);
        }

        private void mAutoCutoffCheck_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking selects the filter name that GetFilterName returns for 200.
            UpdateCutoffFilter(200);
        }

        private void mNoExcitationFilter_Checked(object sender, RoutedEventArgs e)
        {
            UpdateExcitationFilter();
            // Both radio handlers write the checked filter, "Off" or "Auto", to the parameter
            // suite's filter entry as well as to the settings model.
            mSpectrumWavelengthSettings.EmissionFilter = EmissionFilter.NoFilter;
            mParadigmSettingsPaneViewModel.RefreshSettingsSummary();
        }

        private void mAutoExcitationFilter_Checked(object sender, RoutedEventArgs e)
        {
            UpdateExcitationFilter();
            mSpectrumWavelengthSettings.EmissionFilter = EmissionFilter.AutoFilter;
            mParadigmSettingsPaneViewModel.RefreshSettingsSummary();
        }

        private void UpdateExcitationFilter()
        {
            if (mExcitationSweepParameterSuite != null)
            {
                // Writes the localized "Auto" when the auto radio is checked and "Off" otherwise.
                string filterString = ReadersCommonResourceHelper.GetString(mAutoExcitationFilter.IsChecked == true ? "Auto" : "Off");
                ParameterSuite.UpdateParameterValue(mExcitationSweepParameterSuite, ReadersCommonResourceHelper.GetString("SweepFilterID"), filterString);
            }
        }
        #endregion

        /// <summary>
        /// Interface method. Returns true if any child validation
        /// has user input issues.
        /// </summary>
        /// <param name="errorString">out : description of the error
        /// when a child has user input issue</param>
        public bool IsUserControlInErrorState(out string errorString)
        {
            // The error string is always left empty; only the boolean tells callers about the
            // error.
            errorString = string.Empty;

            if (!Validation.GetHasError(mStart) &&
                !Validation.GetHasError(mStop) &&
                !Validation.GetHasError(mStep) && 
                !Validation.GetHasError(mEmission))
            {
                return false;
            }
            return true;
        }

        private void mFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (mExcitationSweepParameterSuite != null)
            {
                // Stores the selected item's text as the cutoff parameter.
                ParameterSuite.UpdateParameterValue(mExcitationSweepParameterSuite, ReadersCommonResourceHelper.GetString("SweepCutoffID"), mFilter.SelectedItem.ToString());
                mParadigmSettingsPaneViewModel.RefreshSettingsSummary();
            }
            // SelectionChanged is a bubbling routed event; marking it handled keeps it from
            // reaching enclosing controls.
            e.Handled = true;
        }
        public void Dispose()
        {
        }
    }
}
