using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using Properties = SoftMaxPro.ReadersCommon.Properties;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace SoftMaxPro.Readers.SettingsUI
{
    /// <summary>
    /// A user control that uses to get an excitation or emission sweep for a monoWavelength detection
    /// It contains an excitation or emission tracker means whether a user wants a excitation sweep or emission sweep
    /// It also includes all the validation like start, stop, steps and fixed wavelength
    /// </summary>
    public partial class ExcitationSweepUI : UserControl, ISettingsUserControl, IDisposable
    {
        // An object for having a sweeps spectrum as a control in this wavelength
        private MaxlineFluorescenceSpectrumWavelengthSettings mMaxlineFluorescenceSpectrumWavelengthSettings;

        // An object for having a maxline properties as a view model to access in it
        private MaxlineSettingsPaneViewModel mMaxlineSettingsPaneViewModel;

        // An object to get the parameter suite of the instrument
        private ParameterSuite mExcitationSweepParameterSuite;

        // A boolean to intialize the view means the emission field need to be intialized only for one time 
        private bool mInitialized;

        //Initilization of the above described variable
        public ExcitationSweepUI(ISMPReaderSettings readerSettings,
            ParameterSuite wavelengthParameterSuite,
            MaxlineSettingsPaneViewModel maxlineSettingsPaneViewModel)
        {
            mMaxlineSettingsPaneViewModel = maxlineSettingsPaneViewModel;
            mExcitationSweepParameterSuite = wavelengthParameterSuite;

            // The cast gives null for any other settings type, and the constructor then fails on
            // first use, so this control expects spectrum wavelength settings.
            mMaxlineFluorescenceSpectrumWavelengthSettings = readerSettings.WavelengthSettings as MaxlineFluorescenceSpectrumWavelengthSettings;
            InitializeComponent();

            //Adding the values to the cutoff filter
            SettingsViewController.EmissionCutoff emissionCutoff =
                new SettingsViewController.EmissionCutoff(mMaxlineFluorescenceSpectrumWavelengthSettings.CutoffFilterType);
            // The filter list is filled before any cutoff update tries to select a name in it.
            mFilter.ItemsSource = emissionCutoff.GetFilterNames();

            // Initially the emission field has the emission value which comes from the maxline properties in the view model.
            ExcitationOrEmission = (int)mMaxlineFluorescenceSpectrumWavelengthSettings.EmissionValue;

            DataContext = mMaxlineFluorescenceSpectrumWavelengthSettings;
            // Only the fixed box binds to this control. Start, stop and step bind to the settings
            // object.
            mEmission.DataContext = this;

            // The Emission Filter values need to be initialized
            if (mMaxlineFluorescenceSpectrumWavelengthSettings.EmissionFilter == EmissionFilter.NoFilter)
            {
                // Checking a radio button here raises its Checked handler, which pushes the filter
                // value into the parameter suite and refreshes the summary during construction.
                mNoExcitationFilter.IsChecked = true;
            }
            else
            {
                mAutoExcitationFilter.IsChecked = true;
            }
            // The validator ranges are set last. Validation that runs earlier in construction uses
            // the validators' defaults.
            InitializeValidationValuesToValidators();

        }
        #region DependencyProperties

        /// <summary>
        /// A declaration of dependency property , this(dependency property) are used for storing the both emission and excitation value
        /// Tracker part is for whether an emission sweep is chosen or excitation sweep 
        /// 0 corresponds to emission sweep and 1 corresponds to excitation sweep
        /// </summary>
        public static readonly DependencyProperty ExcitationOrEmissionProperty =
            DependencyProperty.Register("Emission", typeof(int), typeof(ExcitationSweepUI), new FrameworkPropertyMetadata(0, new PropertyChangedCallback(OnExcitationOrEmissionChanged)));

        /// <summary>
        /// This dependency property is used to check if an error occurred in the start, stop, step and fixed wavelength
        /// </summary>
        public static readonly DependencyProperty IsErrorProperty =
          DependencyProperty.Register("IsError", typeof(bool), typeof(ExcitationSweepUI), new FrameworkPropertyMetadata(true));



        /// <summary>
        /// Get and Set method for the emission and excitation value. Which must be equals to the emission or excitation value 
        /// </summary>
        public int ExcitationOrEmission
        {
            get { return (int)GetValue(ExcitationOrEmissionProperty); }
            set { SetValue(ExcitationOrEmissionProperty, value); }
        }

        public bool IsError
        {
            get { return (bool)GetValue(IsErrorProperty); }
            set { SetValue(IsErrorProperty, value); }
        }

        #endregion
        #region EventHandlers

        /// <summary>
        /// A method for dependency property chaged method handler. It is used to notify the excitation or emission change value
        /// </summary>
        /// <param name="d"> d is redirected into this model</param>
        /// <param name="e">e is the dependency values in the instance as a dp property</param>
        private static void OnExcitationOrEmissionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ExcitationSweepUI)d).OnExcitationOrEmissionChanged(e);
        }

        /// <summary>
        /// A method to get the notification for the excitation or emission value change and then in the DependencyProperty it is been updated 
        /// </summary>
        /// <param name="e">e is the dependency values in the instance as a dp property</param>
        protected virtual void OnExcitationOrEmissionChanged(DependencyPropertyChangedEventArgs e)
        {
            //If the user Checks the autocutoff then the cutoff filter is generated by the function is called
            if (mAutoCutoffCheck.IsChecked == true)
            {
                // Auto cutoff is read from the checkbox, so a null (indeterminate) state counts as
                // off.
                UpdateCutoffFilter(Convert.ToInt32(e.NewValue, CultureInfo.InvariantCulture));
            }
            mMaxlineFluorescenceSpectrumWavelengthSettings.EmissionValue = ExcitationOrEmission;
        }


        /// <summary>
        /// This method is used to update the cutoff filter . It is invoked when the emisssion value changed
        /// </summary>
        /// <param name="excitationOrEmission">This emission or excitation value is the values input from the XAML</param>
        private void UpdateCutoffFilter(int excitationOrEmission)
        {
            SettingsViewController.EmissionCutoff emissionCutoff =
                new SettingsViewController.EmissionCutoff(mMaxlineFluorescenceSpectrumWavelengthSettings.CutoffFilterType);

            string filterRad = emissionCutoff.GetFilterName(excitationOrEmission);
            mFilter.SelectedValue = filterRad;

            // The summary is refreshed even if the selection does not change, because
            // SelectionChanged does not fire in that case.
            mMaxlineSettingsPaneViewModel.RefreshSettingsSummary();
        }

        /// <summary>
        /// This event is invoked when the start changed and then calls the validation method to check whether the validation is passed or not
        /// </summary>
        /// <param name="sender"> It is a element which gets provides the event handler</param>
        /// <param name="e"> The wavelength value is the input in the xaml the value is used to validate and also other path changes</param>
        private void textBoxStart_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!Validation.GetHasError(mStart))
            {
                //Assigning the current text value to the stepRange and the StopRange
                mStepValidator.MinStepRange = int.Parse(mStart.Text, CultureInfo.CurrentCulture);
                // Parsing happens only when the binding reports no error, so the text is expected
                // to be a valid integer at this point.
                mStopValidator.StartValue = int.Parse(mStart.Text, CultureInfo.CurrentCulture);

                // The validators are updated inside the branch after the new bounds are set, and
                // once more below so they are refreshed even when start is invalid.
                UpdateStopAndStepValidators();
                if (mExcitationSweepParameterSuite != null)
                {
                    ParameterSuite.UpdateParameterValue(mExcitationSweepParameterSuite, Properties.Resources.SweepStartID, mStart.Text);
                    mMaxlineSettingsPaneViewModel.RefreshSettingsSummary();
                }
            }
            // Running this after an invalid start lets stop and step be validated again with
            // StartInErrorState set.
            UpdateStopAndStepValidators();

            // The first call only sets mInitialized and returns without changing ranges, so the
            // ranges set at construction stay in effect for that first text change.
            UpdateStepValidationRanges();
            IsInError();

        }

        /// <summary>
        /// This event is invoked when the stop changed and then calls the validation method to check whether the validation is passed or not
        /// </summary>
        /// <param name="sender"> It is a element which gets provides the event handler</param>
        /// <param name="e"> The wavelength value is the input in the xaml the value is used to validate and also other path changes</param>
        private void textBoxStop_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!Validation.GetHasError(mStop))
            {
                mStepValidator.MaxStepRange = int.Parse(mStop.Text, CultureInfo.CurrentCulture);
                // Step validation must know whether start or stop is invalid before step is
                // checked again with the new maximum.
                mStepValidator.StartOrStopInErrorState = IsStartOrStopInErrorState();

                //Updating the Source during the correct validation
                mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();

                if (mExcitationSweepParameterSuite != null)
                {
                    ParameterSuite.UpdateParameterValue(mExcitationSweepParameterSuite, Properties.Resources.SweepStopID, mStop.Text);
                    mMaxlineSettingsPaneViewModel.RefreshSettingsSummary();
                }
            }
            else
            {
                // An invalid stop still triggers a step revalidation, so the step box shows an
                // error instead of passing against an old maximum.
                mStepValidator.StartOrStopInErrorState = true;
                mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }

            UpdateStepValidationRanges();
            IsInError();
        }

        /// <summary>
        /// This event is invoked when the Step changed and then calls the validation method to check whether the validation is passed or not
        /// </summary>
        /// <param name="sender"> It is a element which gets provides the event handler</param>
        /// <param name="e"> The wavelength value is the input in the xaml the value is used to validate and also other path changes</param>
        private void textBoxStep_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The step parameter is written only when the step is valid and a suite exists, but
            // IsError is refreshed in every case.
            if (!Validation.GetHasError(mStep) && mExcitationSweepParameterSuite != null)
            {
                ParameterSuite.UpdateParameterValue(mExcitationSweepParameterSuite, Properties.Resources.SweepStepID, mStep.Text);
                mMaxlineSettingsPaneViewModel.RefreshSettingsSummary();
            }
            IsInError();
        }

        /// <summary>
        /// This event is invoked when the Fixed changed and then calls the validation method to check whether the validation is passed or not
        /// </summary>
        /// <param name="sender"> It is a element which gets provides the event handler</param>
        /// <param name="e"> The wavelength value is the input in the xaml the value is used to validate and also other path changes</param>
        private void textBoxEmission_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!Validation.GetHasError(mEmission) && mExcitationSweepParameterSuite != null)
            {
                ParameterSuite.UpdateParameterValue(mExcitationSweepParameterSuite, Properties.Resources.SweepFixedID, mEmission.Text);
                mMaxlineSettingsPaneViewModel.RefreshSettingsSummary();
            }
            IsInError();
        }

        /// <summary>
        /// This method sets IsError to true if any of the wavelength boxes has a validation error, otherwise to false
        /// </summary>
        private void IsInError()
        {
            if (Validation.GetHasError(mStart) || Validation.GetHasError(mStop) || Validation.GetHasError(mStep) || Validation.GetHasError(mEmission))
            {
                IsError = true;
            }
            else
            {
                IsError = false;
            }
        }

        /// <summary>
        /// Used for checking whether the error state is true or false 
        /// </summary>
        /// <returns>true is error state is true</returns>
        private bool IsStartOrStopInErrorState()
        {
            if (Validation.GetHasError(mStart) || Validation.GetHasError(mStop))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Used for checking whether the error state is true or false 
        /// </summary>
        /// <returns>true is error state is true</returns>
        private bool IsStartInErrorState()
        {
            if (Validation.GetHasError(mStart))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method is used to check the validations and then update the source if the validation passed
        /// </summary>
        private void UpdateStopAndStepValidators()
        {
            // The first pass revalidates with the old error flags. Those flags are then read from
            // the updated validation state, and the second pass revalidates with the new flags.
            mStop.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            mStopValidator.StartInErrorState = IsStartInErrorState();
            mStepValidator.StartOrStopInErrorState = IsStartOrStopInErrorState();

            mStop.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }

        /// <summary>
        /// A method is invoked when ever any error occurs or if the validations has error
        /// </summary>
        private void UpdateStepValidationRanges()
        {
            //For getting single time set for default wavelengths objects
            if (!mInitialized)
            {
                // The first call consumes the flag and leaves the step range as set at
                // construction.
                mInitialized = true;
                return;
            }

            if (!Validation.GetHasError(mStart))
            {
                //Assigning the each step validator range
                mStepValidator.MinStepRange = int.Parse(mStart.Text, CultureInfo.CurrentCulture);
                mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }

            if (!Validation.GetHasError(mStop))
            {
                //Assigning the each step max step ranges
                mStepValidator.MaxStepRange = int.Parse(mStop.Text, CultureInfo.CurrentCulture);
                mStep.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }


        }


        /// <summary>
        /// A method to initialize the wavelength emission, excitation start value for the default wavelength values
        /// </summary>
        private void InitializeValidationValuesToValidators()
        {
            mEmissionValidator.MinEmissionRange = mMaxlineFluorescenceSpectrumWavelengthSettings.EmissionMin;
            mEmissionValidator.MaxEmissionRange = mMaxlineFluorescenceSpectrumWavelengthSettings.EmissionMax;

            mStartValidator.MinStartRange = mMaxlineFluorescenceSpectrumWavelengthSettings.ExcitationMin;
            mStartValidator.MaxStartRange = mMaxlineFluorescenceSpectrumWavelengthSettings.ExcitationMax;

            mStopValidator.MinStopRange = mMaxlineFluorescenceSpectrumWavelengthSettings.ExcitationMin;
            mStopValidator.MaxStopRange = mMaxlineFluorescenceSpectrumWavelengthSettings.ExcitationMax;

            // The step bounds start as the stored sweep start and stop, with their fractional
            // parts truncated. Start and stop edits replace them later.
            mStepValidator.MinStepRange = (int)mMaxlineFluorescenceSpectrumWavelengthSettings.ExcitationStart;
            mStepValidator.MaxStepRange = (int)mMaxlineFluorescenceSpectrumWavelengthSettings.ExcitationStop;

        }
        #endregion
        #region Events

        /// <summary>
        /// This method is used to check the checkbox check if we want to update cutoff as auto or to select the filter.
        /// The parameter suite changes are made in the view model partial class MaxlineUserControl
        /// </summary>
        private void mAutoCutoffCheck_Checked(object sender, RoutedEventArgs e)
        {
            // Auto cutoff selects a filter from the stored fixed wavelength, not from the text in
            // the box.
            UpdateCutoffFilter((int)mMaxlineFluorescenceSpectrumWavelengthSettings.EmissionValue);
        }

        /// <summary>
        /// This method is used to uncheck the checkbox if we want to update cutoff as auto or to select the filter.
        /// </summary>
        private void mAutoCutoffCheck_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking moves the selection to whatever filter GetFilterName returns for 200 as a
            // starting point. The model's cutoff is not reset here.
            UpdateCutoffFilter(200);
        }

        /// <summary>
        /// This event is used to set the excitation filter value if no excitation filter is checked.
        /// </summary>
        private void mNoExcitationFilter_Checked(object sender, RoutedEventArgs e)
        {
            // The parameter suite reads the radio state, so this call must see the newly checked
            // button. That happens because Checked fires after IsChecked is set.
            UpdateExcitationFilter();
            mMaxlineFluorescenceSpectrumWavelengthSettings.EmissionFilter = EmissionFilter.NoFilter;

            mMaxlineSettingsPaneViewModel.RefreshSettingsSummary();
        }

        /// <summary>
        /// This event happens when the auto filter changes form the default parameter
        /// </summary>
        private void mAutoExcitationFilter_Checked(object sender, RoutedEventArgs e)
        {
            UpdateExcitationFilter();
            mMaxlineFluorescenceSpectrumWavelengthSettings.EmissionFilter = EmissionFilter.AutoFilter;

            mMaxlineSettingsPaneViewModel.RefreshSettingsSummary();
        }

        /// <summary>
        /// This method is used to update the Excitation Filter of the parameter suite.
        /// The method is used by the before mentioned method
        /// </summary>
        private void UpdateExcitationFilter()
        {
            if (mExcitationSweepParameterSuite != null)
            {
                // Any state other than checked, null included, maps to Off.
                String filterValue = mAutoExcitationFilter.IsChecked == true ? Properties.Resources.Auto : Properties.Resources.Off;
                ParameterSuite.UpdateParameterValue(mExcitationSweepParameterSuite, Properties.Resources.SweepFilterID, filterValue);
            }
        }

        #endregion

        #region InterfaceImplimentation

        /// <summary>
        /// This method implements the ISettingsUserControl interface to report whether the editing
        /// of the control is in a valid state.
        /// </summary>
        /// <param name="errorString">It gives an error string to the UI</param>
        /// <returns>true means it is in error state and false means it is not in error state</returns> 
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;

            // Check fot whether the wavelength boxes has no error
            if (Validation.GetHasError(mStart) || Validation.GetHasError(mStop) || Validation.GetHasError(mStep) || Validation.GetHasError(mEmission))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This method is used for a selection filter change for both TDDS and other models
        /// and set the paramater suite with the selected filter
        /// </summary>
        private void mFilter_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (mExcitationSweepParameterSuite != null)
            {
                // SelectedItem is null when the selection is cleared, for example when a name is
                // not found, and ToString then throws.
                ParameterSuite.UpdateParameterValue(mExcitationSweepParameterSuite, Properties.Resources.SweepCutoffID, mFilter.SelectedItem.ToString());
                mMaxlineSettingsPaneViewModel.RefreshSettingsSummary();
            }
            // Marking the event handled stops SelectionChanged from bubbling to parent selectors.
            e.Handled = true;
        }

        #endregion
        #region Dispose

        // Flag: Has Dispose already been called?
        private bool disposed = false;


        /// <summary>
        /// Releases the resources held by the control.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code and managed resources can be disposed.
        private void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Dispose managed resources.
                    UnsubscribeEvents();
                }
            }
            // Dispose can be called more than once. Only the first call reaches UnsubscribeEvents.
            disposed = true;
        }
        #region EventUnsubscribing

        /// <summary>
        /// This method is used to unsubscribe the events 
        /// </summary>
        private static void UnsubscribeEvents()
        {
        }
        #endregion

        #endregion // Disposeable implementation

    }
}
