/*
 * Edits emission sweep settings through excitation, start, stop and step text boxes, an emission
 * cutoff filter list and an optional excitation filter list. The boxes are bound through the
 * wavelength settings object, which is the DataContext. Each TextChanged handler tightens the
 * validators of the other boxes, writes the accepted text into the parameter suite and asks the
 * pane view model to refresh its summary. UpdateStartEndBoxes runs the start, stop and excitation
 * handlers directly, both on load and when the excitation filter changes. This keeps validator
 * ranges, parameters, the error flag and the spread warning in step with the current values.
 */
#define CODE_ANALYSIS

using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using GALRARIX.Utilities;

using Apex.Extensibility.Interfaces;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for ParadigmEmissionSweepUI.xaml
    /// </summary>
    public partial class ParadigmEmissionSweepUI : UserControl, ISettingsUserControl, IDisposable
    {
        /// <summary>
        /// Wavelength settings of the reader, cast to the tune-spectrum type. It is the binding
        /// source of the page and supplies the initial validator ranges.
        /// </summary>
        private ParadigmTuneSpectrumWavelengthSettings mSpectrumWavelengthSettings;
        /// <summary>
        /// Parameter suite that receives the text of each accepted box. When it is null, the
        /// handlers still validate but write nothing and refresh no summary.
        /// </summary>
        private ParameterSuite mEmissionSweepParameterSuite = null;
        private IParadigmSettings mSettings;
        private ParadigmSettingsPaneViewModel mParadigmSettingsPaneViewModel = null;

        /// <summary>
        /// Stays false until the first UpdateStepValidationRanges call. That call only flips it, so
        /// the step range taken from the settings survives the first pass.
        /// </summary>
        private bool mInitialized = false;
        /// <summary>
        /// Defaults to true, so the control reports an error until CheckForError first runs.
        /// </summary>
        public static readonly DependencyProperty IsErrorProperty = DependencyProperty.Register("IsError", typeof(bool), typeof(ParadigmEmissionSweepUI), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Hidden by default. UpdateOptimumSpreadVisibilityWarning shows it when the
        /// excitation-to-start spread is allowed but below optimum.
        /// </summary>
        public static readonly DependencyProperty ExEmSpreadWarningVisibleProperty = DependencyProperty.Register("ExEmSpreadWarningVisible", typeof(System.Windows.Visibility), typeof(ParadigmEmissionSweepUI), new FrameworkPropertyMetadata(Visibility.Hidden));

        public ParadigmEmissionSweepUI(ISMPReaderSettings readerSettings, ParameterSuite wavelengthParameterSuite, ParadigmSettingsPaneViewModel paradigmSettingsPaneViewModel)
        {
            this.mParadigmSettingsPaneViewModel = paradigmSettingsPaneViewModel;
            mEmissionSweepParameterSuite = wavelengthParameterSuite;
            mSettings = readerSettings as ParadigmSettings;
            mSpectrumWavelengthSettings = readerSettings.WavelengthSettings as ParadigmTuneSpectrumWavelengthSettings;
            // The boxes and validators used below are created here, so InitializeComponent must
            // run before any of them is touched.
            InitializeComponent();

            //Set filter emission
            EmissionCutoff filters = new EmissionCutoff(EmissionCutoff.CutoffFilterType.Spectrum);
            mFilter.ItemsSource = filters.GetFilterNames();


            // Box bindings resolve against the wavelength settings, while the warning text block
            // binds to this control for its warning properties.
            this.DataContext = mSpectrumWavelengthSettings;
            tbWarning.DataContext = this;

            // Prefer the stored first excitation filter while the list still offers it, otherwise
            // take the first entry. An empty list leaves nothing selected.
            if (mSpectrumWavelengthSettings.UseExcitationFilter)
            {
                if (mSpectrumWavelengthSettings.ExFilters.Contains(mSpectrumWavelengthSettings.SelectedExFilter1))
                    ExFilters.SelectedItem = mSpectrumWavelengthSettings.SelectedExFilter1;
                else if (mSpectrumWavelengthSettings.ExFilters.Count > 0)
                    ExFilters.SelectedValue = mSpectrumWavelengthSettings.ExFilters[0];
            }


            InitializeValidationValuesToValidators();

            // Pushes the initial values through the handlers so ranges and parameters match the
            // chosen excitation filter.
            if (mSpectrumWavelengthSettings.UseExcitationFilter)
                UpdateStartEndBoxes();
        }

        //This will initialize all the validators on the page
        private void InitializeValidationValuesToValidators()
        {
            // Start and stop share the emission limits. The step range starts as the current start
            // and stop wavelengths truncated to integers, and the text handlers narrow it later.
            mExcitationValidator.MinExcitationRange = mSpectrumWavelengthSettings.ExcitationMin;
            mExcitationValidator.MaxExcitationRange = mSpectrumWavelengthSettings.ExcitationMax;

            mStartValidator.MinStartRange = mSpectrumWavelengthSettings.EmissionMin;
            mStartValidator.MaxStartRange = mSpectrumWavelengthSettings.EmissionMax;

            mStopValidator.MinStopRange = mSpectrumWavelengthSettings.EmissionMin;
            mStopValidator.MaxStopRange = mSpectrumWavelengthSettings.EmissionMax;

            mStepValidator.MinStepRange = (int)mSpectrumWavelengthSettings.StartWavelength;
            mStepValidator.MaxStepRange = (int)mSpectrumWavelengthSettings.StopWavelength;
        }

        // Is the user control currently in an error state.
        public bool IsError
        {
            get { return (bool)GetValue(IsErrorProperty); }
            set { SetValue(IsErrorProperty, value); }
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
                ITunableWL detect = mSettings.DetectMethod as ITunableWL;
                // When the detect method is not tunable, the fallback 40 is placed into the
                // resource format string.
                return string.Format(Properties.Resources.OptimumSpreadWarning, detect != null ? detect.OptimumSpread : 40);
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
        /// Stop and step are revalidated first so IsStartOrStopInErrorState reads the current stop
        /// error. They are revalidated again so their validators run with the newly set flags.
        /// </summary>
        private void UpdateStopAndStepValidators()
        {
            mStop.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            //We are updating this condition each time the Start or the stop changes
            mStopValidator.StartInErrorState = IsStartInErrorState();
            mStepValidator.StartOrStopInErrorState = IsStartOrStopInErrorState();
            mStop.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }

        /// <summary>
        /// Copies start and stop into the step range only for boxes that passed validation, so
        /// int.Parse only sees validated text.
        /// </summary>
        private void UpdateStepValidationRanges()
        {
            // Step validator is not initialized properly otherwise, and the TextChanged event is raised at ParadigmEmissionSweepUI creation
            if (!mInitialized)
            {
                mInitialized = true;
            }
            else
            {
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
        }

        /// <summary>
        /// Runs on every start edit, and also directly from UpdateStartEndBoxes with null
        /// arguments, which it never reads.
        /// </summary>
        private void textBoxStart_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!Validation.GetHasError(mStart))
            {
                // A valid start becomes the step minimum and is handed to the stop validator as
                // its StartValue. For example, start 400 makes the step validator's minimum 400.
                mStepValidator.MinStepRange = int.Parse(mStart.Text, CultureInfo.CurrentCulture);
                mStopValidator.StartValue = int.Parse(mStart.Text, CultureInfo.CurrentCulture);
                UpdateStopAndStepValidators();
                if (mEmissionSweepParameterSuite != null)
                {
                    // The parameter ID comes from a shared resource string. The summary is
                    // refreshed after each write so it shows the new value.
                    ParameterSuite.UpdateParameterValue(mEmissionSweepParameterSuite, ReadersCommonResourceHelper.GetString("SweepStartID"), mStart.Text);
                    mParadigmSettingsPaneViewModel.RefreshSettingsSummary();
                }
                UpdateOptimumSpreadVisibilityWarning();
            }
            // Runs even when start is invalid, so the stop and step validators pick up the start
            // error flags.
            UpdateStopAndStepValidators();
            UpdateStepValidationRanges();
            CheckForError();
        }

        private void textBoxStop_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!Validation.GetHasError(mStop))
            {
                // The step maximum tracks a valid stop, and the step box is revalidated against
                // it.
                mStepValidator.MaxStepRange = int.Parse(mStop.Text, CultureInfo.CurrentCulture);
                mStepValidator.StartOrStopInErrorState = IsStartOrStopInErrorState();
                mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                if (mEmissionSweepParameterSuite != null)
                {
                    ParameterSuite.UpdateParameterValue(mEmissionSweepParameterSuite, ReadersCommonResourceHelper.GetString("SweepStopID"), mStop.Text);
                    mParadigmSettingsPaneViewModel.RefreshSettingsSummary();
                }
            }
            else
            {
                // An invalid stop sets the step validator's start-or-stop error flag directly and
                // revalidates step.
                mStepValidator.StartOrStopInErrorState = true;
                mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
            UpdateStepValidationRanges();
            CheckForError();
        }

        private void textBoxStep_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Step only writes its own parameter and changes no other validator.
            if (!Validation.GetHasError(mStep))
                if (mEmissionSweepParameterSuite != null)
                {
                    ParameterSuite.UpdateParameterValue(mEmissionSweepParameterSuite, ReadersCommonResourceHelper.GetString("SweepStepID"), mStep.Text);
                    mParadigmSettingsPaneViewModel.RefreshSettingsSummary();
                }
            CheckForError();
        }

        private void textBoxExcitation_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!Validation.GetHasError(mExcitation))
                if (mEmissionSweepParameterSuite != null)
                {
                    ParameterSuite.UpdateParameterValue(mEmissionSweepParameterSuite, ReadersCommonResourceHelper.GetString("SweepFixedID"), mExcitation.Text);
                    // These run only when a parameter suite exists. The new excitation raises the
                    // start minimum, and then the spread warning is recomputed.
                    UpdateStartValidator();
                    UpdateOptimumSpreadVisibilityWarning();
                    mParadigmSettingsPaneViewModel.RefreshSettingsSummary();
                }
            CheckForError();
        }

        private void UpdateStartValidator()
        {
            // Without a tunable detect method, the start minimum stays at the emission limit set
            // at construction. Example: excitation 300, minimum spread 20 and minimum emission 270
            // give a start minimum of 320, while excitation 240 gives 270.
            ITunableWL emissionFilter = mSettings.DetectMethod as ITunableWL;
            if (emissionFilter == null)
                return;
            // min excitation can be 250 for example, but min emission must be at least 270 according to filter spec
            mStartValidator.MinStartRange = Math.Max(emissionFilter.MinEmission, (int)mSpectrumWavelengthSettings.ExcitationValue + emissionFilter.MinimumSpread);

            // update the box itself to trigger revalidation
            mStart.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }

        /// <summary>
        /// IsError becomes true when any of the four boxes holds a validation error.
        /// </summary>
        private void CheckForError()
        {
            if (!Validation.GetHasError(mStart) && !Validation.GetHasError(mStop) &&
                !Validation.GetHasError(mStep)
                 && !Validation.GetHasError(mExcitation))
            {
                IsError = false;
            }
            else
            {
                IsError = true;
            }
        }

        /// <summary>
        /// Same check as CheckForError, but the result is returned instead of stored, and the
        /// message is always empty.
        /// </summary>
        public bool IsUserControlInErrorState(out string errorString)
        {
            // No error message for this case.  Clear the outgoing string
            errorString = string.Empty;

            if (!Validation.GetHasError(mStart) && !Validation.GetHasError(mStop)
                && !Validation.GetHasError(mStep)
                 && !Validation.GetHasError(mExcitation))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Stores the chosen cutoff filter name. It marks the event handled so the routed
        /// SelectionChanged stops bubbling to enclosing elements.
        /// </summary>
        private void mFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (mEmissionSweepParameterSuite != null)
            {
                ParameterSuite.UpdateParameterValue(mEmissionSweepParameterSuite, ReadersCommonResourceHelper.GetString("SweepCutoffID"), mFilter.SelectedItem.ToString());
                mParadigmSettingsPaneViewModel.RefreshSettingsSummary();
            }
            e.Handled = true;
        }

        private void UpdateOptimumSpreadVisibilityWarning()
        {
            ITunableWL detectMethod = mSettings.DetectMethod as ITunableWL;
            if (detectMethod == null)
                return;

            // Uses the model's start and excitation values, not the box text. Example: start 350
            // and excitation 300 give a spread of 50, which shows the warning only when
            // MinimumSpread <= 50 < OptimumSpread.
            int spread = (int)mSpectrumWavelengthSettings.StartWavelength - (int)mSpectrumWavelengthSettings.ExcitationValue;
            ExEmSpreadWarningVisible = (spread >= detectMethod.MinimumSpread && spread < detectMethod.OptimumSpread) ? Visibility.Visible : Visibility.Hidden; 
        }

        public void Dispose()
        {
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting the excitation text raises TextChanged on that box when the value differs,
            // so excitation is revalidated and written.
            if (ExFilters.SelectedValue != null && mSpectrumWavelengthSettings.UseExcitationFilter)
                mExcitation.Text = ExFilters.SelectedValue.ToString();
            UpdateStartEndBoxes();
        }

        private void ExFilter_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // Reuses the selection handler, which ignores its arguments. Checking or unchecking
            // the filter option therefore reapplies the selected filter, then reruns the box
            // handlers.
            ComboBox_SelectionChanged(null, null);
            UpdateStartEndBoxes();
        }

        private void UpdateStartEndBoxes()
        {
            // The start, stop and excitation handlers are called directly, so validators and
            // parameters are refreshed from the current values.
            textBoxStart_TextChanged(null, null);
            // Stop runs after start so its step revalidation follows the start handler's updates.
            // Excitation runs last and revalidates start against its raised minimum.
            textBoxStop_TextChanged(null, null);
            textBoxExcitation_TextChanged(null, null);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Reruns the handlers once the control is loaded, so validators, parameters, the error
            // flag and the warning follow the initial values.
            UpdateStartEndBoxes();
        }
    }
}
