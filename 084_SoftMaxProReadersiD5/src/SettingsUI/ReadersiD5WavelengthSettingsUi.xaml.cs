using System.Windows.Automation;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.ReadersiD5.SettingsViewController;
using SoftMaxPro.ReadersiD5.Settings;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Readers;
using System;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.ParadigmPlugIn.SettingsUI;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ReadersiD5.SettingsUI
{
    public partial class ReadersiD5WavelengthSettingsUi : UserControl,ISettingsUserControl, IDisposable
    {
        private ReadersiD5WavelengthSettingsViewModel mTuneWlSettingsViewModel;
        private ParadigmSettingsPaneViewModel mViewModel;
        private ReadersiD5WavelengthSettings mSettings;
        private ParameterSuite mHelpInformationParameterSuite;
               
        /// <summary>
        /// Initializes a new instance of the <see cref="ReadersiD5WavelengthSettingsUi"/> class.
        /// </summary>
        /// <param name="settingsModel">The settings model.</param>
        public ReadersiD5WavelengthSettingsUi(ParadigmSettingsPaneViewModel settingsModel)
        {
            InitializeComponent();
            mViewModel = settingsModel;
            mTuneWlSettingsViewModel = new ReadersiD5WavelengthSettingsViewModel(settingsModel);
            // This requires the pane view model to be a MaxlineSettingsPaneViewModel whose
            // wavelength settings are ReadersiD5WavelengthSettings. The bandwidth setup below uses
            // mSettings directly.
            mSettings = mViewModel.Settings.WavelengthSettings as ReadersiD5WavelengthSettings; 
            // The validator limits are set before DataContext is assigned, so the first binding
            // pass already validates against the instrument limits.
            UpdateValidationLimits();
            DataContext = mTuneWlSettingsViewModel;
            var bandwidthSettingsViewModel = new ParadigmBandwidthSettingsViewModel(mSettings.BandwidthSettings, mViewModel);
            // A bandwidth change makes the view model recompute its optimum spread.
            bandwidthSettingsViewModel.BandwidthChanged += (sender, args) => mTuneWlSettingsViewModel.UpdateOptimumSpread();
            this.BandwidthControl.DataContext = bandwidthSettingsViewModel;
            // The setter also passes the help suite to the pane view model, which is where the
            // help for this tab is shown.
            HelpInformationParameterSuite = GetHelpInformation();
        }

        /// <summary>
        /// Sets the help information.
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                mHelpInformationParameterSuite = value;
                mViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        /// <summary>
        /// Gets the help information.
        /// </summary>
        /// <returns>The help parameter suite for this readers settings tab.</returns>
        private ParameterSuite GetHelpInformation()
        {
            // The help suite is looked up by the resource key mapped to the wavelength settings
            // tab type, together with the current settings.
            return
                mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(
                    ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.Wavelength], mViewModel.Settings);
        }

        /// <summary>
        /// Update validation limits.
        /// </summary>
        private void UpdateValidationLimits()
        {
            mExWLValidator.MaxExcitationRange = mTuneWlSettingsViewModel.MaxExcitation;
            mExWLValidator.MinExcitationRange = mTuneWlSettingsViewModel.MinExcitation;
            mEmWLValidator.MaxEmissionRange = mTuneWlSettingsViewModel.MaxEmission;
            mEmWLValidator.MinEmissionRange = mTuneWlSettingsViewModel.MinEmission;

            mExWL2Validator.MaxExcitationRange = mTuneWlSettingsViewModel.MaxExcitation2;
            mExWL2Validator.MinExcitationRange = mTuneWlSettingsViewModel.MinExcitation2;
            mEmWL2Validator.MaxEmissionRange = mTuneWlSettingsViewModel.MaxEmission2;
            mEmWL2Validator.MinEmissionRange = mTuneWlSettingsViewModel.MinEmission2;

            mExWL3Validator.MaxExcitationRange = mTuneWlSettingsViewModel.MaxExcitation3;
            mExWL3Validator.MinExcitationRange = mTuneWlSettingsViewModel.MinExcitation3;
            mEmWL3Validator.MaxEmissionRange = mTuneWlSettingsViewModel.MaxEmission3;
            mEmWL3Validator.MinEmissionRange = mTuneWlSettingsViewModel.MinEmission3;

            mExWL4Validator.MaxExcitationRange = mTuneWlSettingsViewModel.MaxExcitation4;
            mExWL4Validator.MinExcitationRange = mTuneWlSettingsViewModel.MinExcitation4;
            mEmWL4Validator.MaxEmissionRange = mTuneWlSettingsViewModel.MaxEmission4;
            mEmWL4Validator.MinEmissionRange = mTuneWlSettingsViewModel.MinEmission4;
        }

        /// <summary>
        /// Gets the is excitation1 in error.
        /// </summary>
        /// <value>The is excitation1 in error.</value>
        private bool IsExcitationInError
        {
            get
            {
                // With unknown wavelengths nothing is entered, so this pair never counts as an
                // error.
                if (mTuneWlSettingsViewModel.UnknownWavelengths) return false;
                // When a filter is used, the pair is in error if the view model flags it as out of
                // range or if no filter is selected in the box. Otherwise only the binding
                // validation of the text box decides.
                if (mTuneWlSettingsViewModel.UseExcitationFilter)
                    if (mTuneWlSettingsViewModel.IsExcitation1InError || ExFilterBox1.SelectedItem == null)
                        return true;
                return Validation.GetHasError(txtExWL);
            }
        }

        /// <summary>
        /// Gets the is emission1 in error.
        /// </summary>
        /// <value>The is emission1 in error.</value>
        private bool IsEmissionInError
        {
            get
            {
                if (mTuneWlSettingsViewModel.UnknownWavelengths) return false;
                if (mTuneWlSettingsViewModel.UseEmissionFilter)
                    if (mTuneWlSettingsViewModel.IsEmission1InError || EmFilterBox1.SelectedItem == null)
                        return true;
                return Validation.GetHasError(txtEmWL);
            }
        }
        
        /// <summary>
        /// Gets the is excitation2 in error.
        /// </summary>
        /// <value>The is excitation2 in error.</value>
        private bool IsExcitation2InError
        {
            get
            {
                // Pairs above the selected count are hidden and ignored. For example, with 2 pairs
                // selected, pairs 3 and 4 are never reported as errors.
                if (mTuneWlSettingsViewModel.UnknownWavelengths || mTuneWlSettingsViewModel.NrOfWavelengthPairsSelected < 2) return false;
                if (mTuneWlSettingsViewModel.UseExcitationFilter)
                    if (mTuneWlSettingsViewModel.IsExcitation2InError || ExFilterBox2.SelectedItem == null)
                        return true;
                return Validation.GetHasError(txtExWL2);
            }
        }

        /// <summary>
        /// Gets the is emission2 in error.
        /// </summary>
        /// <value>The is emission2 in error.</value>
        private bool IsEmission2InError
        {
            get
            {
                if (mTuneWlSettingsViewModel.UnknownWavelengths || mTuneWlSettingsViewModel.NrOfWavelengthPairsSelected < 2) return false;
                if (mTuneWlSettingsViewModel.UseEmissionFilter)
                    if (mTuneWlSettingsViewModel.IsEmission2InError || EmFilterBox2.SelectedItem == null)
                        return true;
                return Validation.GetHasError(txtEmWL2);
            }
        }

        /// <summary>
        /// Gets the is excitation3 in error.
        /// </summary>
        /// <value>The is excitation3 in error.</value>
        private bool IsExcitation3InError
        {
            get
            {
                if (mTuneWlSettingsViewModel.UnknownWavelengths || mTuneWlSettingsViewModel.NrOfWavelengthPairsSelected < 3) return false;
                if (mTuneWlSettingsViewModel.UseExcitationFilter)
                    if (mTuneWlSettingsViewModel.IsExcitation3InError || ExFilterBox3.SelectedItem == null)
                        return true;
                return Validation.GetHasError(txtExWL3);
            }
        }

        /// <summary>
        /// Gets the is emission3 in error.
        /// </summary>
        /// <value>The is emission3 in error.</value>
        private bool IsEmission3InError
        {
            get
            {
                if (mTuneWlSettingsViewModel.UnknownWavelengths || mTuneWlSettingsViewModel.NrOfWavelengthPairsSelected < 3) return false;
                if (mTuneWlSettingsViewModel.UseEmissionFilter)
                    if (mTuneWlSettingsViewModel.IsEmission3InError || EmFilterBox3.SelectedItem == null)
                        return true;
                return Validation.GetHasError(txtEmWL3);
            }
        }

        /// <summary>
        /// Gets the is excitation4 in error.
        /// </summary>
        /// <value>The is excitation4 in error.</value>
        private bool IsExcitation4InError
        {
            get
            {
                if (mTuneWlSettingsViewModel.UnknownWavelengths || mTuneWlSettingsViewModel.NrOfWavelengthPairsSelected < 4) return false;
                if (mTuneWlSettingsViewModel.UseExcitationFilter)
                    if (mTuneWlSettingsViewModel.IsExcitation4InError || ExFilterBox4.SelectedItem == null)
                        return true;
                return Validation.GetHasError(txtExWL4);
            }
        }

        /// <summary>
        /// Gets the is emission4 in error.
        /// </summary>
        /// <value>The is emission4 in error.</value>
        private bool IsEmission4InError
        {
            get
            {
                if (mTuneWlSettingsViewModel.UnknownWavelengths || mTuneWlSettingsViewModel.NrOfWavelengthPairsSelected < 4) return false;
                if (mTuneWlSettingsViewModel.UseEmissionFilter)
                    if (mTuneWlSettingsViewModel.IsEmission4InError || EmFilterBox4.SelectedItem == null)
                        return true;
                return Validation.GetHasError(txtEmWL4);
            }
        }

        /// <summary>
        /// Whether the current user control is in an error state
        /// </summary>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            //PR 32475 Need to validate the values everyt time this whole tab is given a chance to be called by the ok/next buttons.
            errorString = string.Empty;
            // The error text is always empty. The failure is reported only through the return
            // value and the IsError flags set by IsAnyControlInError.
            return IsAnyControlInError();
        }

        /// <summary>
        /// Determines whether any control is in error.
        /// </summary>
        /// <returns></returns>
        private bool IsAnyControlInError()
        {
            // The validators hold their own copies of the min and max limits, and those limits
            // change with filter and combo selection. They are refreshed here first, so every
            // error check below compares against the current instrument limits.
            UpdateValidationLimits();
            // The same result is written to both the pane view model and this tab's view model.
            // The pane uses IsError to block confirmation.
            mViewModel.IsError = mTuneWlSettingsViewModel.IsError = !(!IsExcitationInError && 
                                                                      !IsEmissionInError &&
                                                                      !IsExcitation2InError &&
                                                                      !IsEmission2InError &&
                                                                      !IsExcitation3InError &&
                                                                      !IsEmission3InError &&
                                                                      !IsExcitation4InError) || IsEmission4InError;
            return mViewModel.IsError;
        }

        /// <summary>
        /// Handles the TextChanged event of the txtExWl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs"/> instance containing the event data.</param>
        private void TxtExWl_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsAnyControlInError())
            {
                // UpdateSource sends the emission text to the view model again, which reruns its
                // validation rule. This runs only when nothing is in error, so an invalid
                // excitation value never triggers it.
                txtEmWL.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the txtEmWl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs"/> instance containing the event data.</param>
        private void TxtEmWl_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsAnyControlInError())
            {
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the txtExWl2 control.
        /// </summary>
        private void TxtExWl2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsAnyControlInError())
            {
                txtEmWL2.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the txtEmWl2 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs"/> instance containing the event data.</param>
        private void TxtEmWl2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsAnyControlInError())
            {
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the txtExWl3 control.
        /// </summary>
        private void TxtExWl3_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsAnyControlInError())
            {
                txtEmWL3.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the txtEmWl3 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs"/> instance containing the event data.</param>
        private void TxtEmWl3_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsAnyControlInError())
            {
            }
        }
        
        /// <summary>
        /// Handles the TextChanged event of the txtExWl4 control.
        /// </summary>
        private void TxtExWl4_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsAnyControlInError())
            {
                txtEmWL4.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the txtEmWl4 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs"/> instance containing the event data.</param>
        private void TxtEmWl4_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsAnyControlInError())
            {
            }
        }

        /// <summary>
        /// Handles the Checked event of the RadioButtonUnknown control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void RadioButtonUnknown_Checked(object sender, RoutedEventArgs e)
        {
            // The mode is set before the error check so every per-pair getter returns false. That
            // clears the tab's error state before the pairs are reset.
            mTuneWlSettingsViewModel.UnknownWavelengths = true;
            IsAnyControlInError();
            // The wavelength selection goes back to the first entry and all four pairs return to
            // their defaults. This way no entered values carry over into unknown-wavelength mode.
            comboWaveLength.SelectedIndex = 0;
            Default1WlPairAndClearErrors();
            Default2WlPairAndClearErrors();
            Default3WlPairAndClearErrors();
            Default4WlPairAndClearErrors();
        }
                
        /// <summary>
        /// Sets WlPair1 to default values and clears any errors.
        /// </summary>
        private void Default1WlPairAndClearErrors()
        {
            // The defaults are written to the view model rather than through the text box. The
            // leftover validation error on the emission binding therefore has to be cleared
            // explicitly, or the box would keep showing as invalid.
            mTuneWlSettingsViewModel.SetWlPair1ToDefaultValues();
            Validation.ClearInvalid(txtEmWL.GetBindingExpression(TextBox.TextProperty));
        }

        /// <summary>
        /// Sets WlPair2 to default values and clears any errors.
        /// </summary>
        private void Default2WlPairAndClearErrors()
        {
            mTuneWlSettingsViewModel.SetWlPair2ToDefaultValues();
            Validation.ClearInvalid(txtEmWL2.GetBindingExpression(TextBox.TextProperty));
        }

        /// <summary>
        /// Sets WlPair3 to default values and clears any errors.
        /// </summary>
        private void Default3WlPairAndClearErrors()
        {
            mTuneWlSettingsViewModel.SetWlPair3ToDefaultValues();
            Validation.ClearInvalid(txtEmWL3.GetBindingExpression(TextBox.TextProperty));
        }
        
        /// <summary>
        /// Sets WlPair4 to default values and clears any errors.
        /// </summary>
        private void Default4WlPairAndClearErrors()
        {
            mTuneWlSettingsViewModel.SetWlPair4ToDefaultValues();
            Validation.ClearInvalid(txtEmWL4.GetBindingExpression(TextBox.TextProperty));
        }

        /// <summary>
        /// Handles the Checked event of the RadioButtonKnown control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void RadioButtonKnown_Checked(object sender, RoutedEventArgs e)
        {
            // Switching to known wavelengths turns the per-pair checks back on, so the error state
            // is recomputed immediately.
            mTuneWlSettingsViewModel.KnownWavelengths = true;
            IsAnyControlInError();
        }               

        /// <summary>
        /// Handles the IsVisibleChanged event of the SpExEm2 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void SpExEm2_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This resets the pair only when its panel hides while the first pair's panel is still
            // visible, which means the number of pairs was reduced. Hiding the whole tab also
            // hides the first panel, so in that case nothing is reset.
            if (!(bool) e.NewValue && spExEm.IsVisible)
            {
                Default2WlPairAndClearErrors();
                IsAnyControlInError();
            }
        }

        /// <summary>
        /// Handles the IsVisibleChanged event of the spExEm3 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void SpExEm3_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This works the same way as pair 2: reducing the pair count below 3 resets pair 3 and
            // refreshes the error state.
            if (!(bool)e.NewValue && spExEm.IsVisible)
            {
                Default3WlPairAndClearErrors();
                IsAnyControlInError();
            }
        }
        
        /// <summary>
        /// Handles the IsVisibleChanged event of the spExEm4 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void SpExEm4_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This works the same way as pair 2: reducing the pair count below 4 resets pair 4 and
            // refreshes the error state.
            if (!(bool)e.NewValue && spExEm.IsVisible)
            {
                Default4WlPairAndClearErrors();
                IsAnyControlInError();
            }
        }

        /// <summary>
        /// Dispose the resources allocated by this object.
        /// </summary>
        public void Dispose()
        {
            //Nothing to do
        }

        /// <summary>
        /// Handle the selection change event for the combo box.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>  
        /// <remarks>
        /// PR 31893
        /// </remarks>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new filter selection changes the allowed min and max values. The view model limits
            // are updated first, and then the texts are revalidated against them.
            mTuneWlSettingsViewModel.UpdateMinMaxValues();
            UpdateValidationLimits();
            UpdateWavelengthTextBoxesText();
        }

        /// <summary>
        /// Updates the wavelength textboxes' text so that the validation errors are updated.
        /// </summary>
        private void UpdateWavelengthTextBoxesText()
        {
            // Reassigning each wavelength text to itself is meant to push the value through its
            // binding again, so the validators check it against limits that may have just changed.
            // The order is first pair, then any extra pairs, then the overall error check.
            txtExWL.Text = txtExWL.Text;
            txtEmWL.Text = txtEmWL.Text;
            // In time-resolved fluorescence mode the second emission box is revalidated even when
            // only one pair is configured.
            if (mViewModel.CurrentSettings.ReadMode == ReadMode.TimeResolved)
            {
                txtEmWL2.Text = txtEmWL2.Text;
            }

            // Boxes for pairs beyond NrOfWavelengthPairs are left alone. Their panels are hidden
            // and were reset to defaults when they were hidden.
            if (mSettings.NrOfWavelengthPairs > 1)
            {
                txtExWL2.Text = txtExWL2.Text;
                txtEmWL2.Text = txtEmWL2.Text;
            }
            if (mSettings.NrOfWavelengthPairs > 2)
            {
                txtExWL3.Text = txtExWL3.Text;
                txtEmWL3.Text = txtEmWL3.Text;
            }
            if (mSettings.NrOfWavelengthPairs > 3)
            {
                txtExWL4.Text = txtExWL4.Text;
                txtEmWL4.Text = txtEmWL4.Text;
            }
            IsAnyControlInError();
        }

        /// <summary>
        /// Handles the CheckChanged event of the ExEmFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void ExEmFilter_CheckChanged(object sender, RoutedEventArgs e)
        {
            // Turning a filter on or off changes which limits and checks apply, so all visible
            // wavelengths are revalidated.
            UpdateWavelengthTextBoxesText();
        }

        /// <summary>
        /// Handles the Loaded event of the user control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Validation runs again once the control is loaded, so values loaded from the settings
            // are checked and any errors are shown right away.
            UpdateWavelengthTextBoxesText();
        }
    }
}
