/*
 * Shows and validates up to four excitation/emission wavelength pairs for a tune-wavelength
 * settings pane, and keeps a boolean error state in step with the pane's view model. The
 * constructor builds a tune view model from the pane view model and copies its wavelength ranges
 * into the validators. It sets the data context, wires a bandwidth sub-view model so bandwidth
 * edits refresh the optimum spread, and publishes this tab's help parameters to the pane. After
 * that, text, radio-button and visibility handlers recompute the combined error flag into the view
 * model's IsError, which the host reads through ISettingsUserControl.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using GALRARIX.Utilities;

using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for ParadigmTuneWavelengthSettingsUI.xaml
    /// </summary>
    public partial class ParadigmTuneWavelengthSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        #region private member variables

        /// <summary>
        /// View model bound as this control's DataContext; it supplies the wavelength limits, the
        /// selected pair count and the known/unknown mode.
        /// </summary>
        private ParadigmTuneWavelengthSettingsViewModel mTuneWLSettingsViewModel;
        /// <summary>
        /// Pane-level view model passed in by the caller; it holds the settings and receives this
        /// tab's help parameter suite.
        /// </summary>
        private ParadigmSettingsPaneViewModel mViewModel;
        /// <summary>
        /// Tune-wavelength settings taken from the pane settings; its BandwidthSettings feed the
        /// bandwidth sub-control.
        /// </summary>
        private ParadigmTuneWavelengthSettings mSettings;
        private GALRARIX.Utilities.ParameterSuite mHelpInformationParameterSuite;
        #endregion

        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ParadigmTuneWavelengthSettingsUI(ParadigmSettingsPaneViewModel settingsModel)
        {
            InitializeComponent();

            mViewModel = settingsModel;

            // Must be created before UpdateValidationLimits runs, because that method reads every
            // range from this view model.
            mTuneWLSettingsViewModel = new ParadigmTuneWavelengthSettingsViewModel(settingsModel);

            // The cast has to succeed, since mSettings.BandwidthSettings is read a few lines
            // below.
            mSettings = mViewModel.Settings.WavelengthSettings as ParadigmTuneWavelengthSettings;

            this.UpdateValidationLimits();

            //Init data context
            this.DataContext = mTuneWLSettingsViewModel;

            // The bandwidth section gets its own data context, so its bindings resolve against
            // this view model and not the tune view model.
            var bandwidthViewModel = new ParadigmBandwidthSettingsViewModel(mSettings.BandwidthSettings, mViewModel);
            // When the bandwidth changes, the tune view model recomputes its optimum spread, so
            // the two view models stay consistent without knowing about each other.
            bandwidthViewModel.BandwidthChanged += (sender, args) => mTuneWLSettingsViewModel.UpdateOptimumSpread();
            BandwidthControl.DataContext = bandwidthViewModel;

            HelpInformationParameterSuite = GetHelpInformation();
        }

        /// <summary>
        /// Write-only property: it stores the suite and also pushes it onto the pane view model, so
        /// a single assignment updates both.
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
        /// Looks up the help suite for the tune-wavelength tab by mapping the tab type to its
        /// resource key, combined with the current pane settings.
        /// </summary>
        private ParameterSuite GetHelpInformation()
        {
            return mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(
     ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.TuneWavelengthSettingsTab],
                mViewModel.Settings);
        }

        /// <summary>
        /// Copies min/max ranges from the view model into the eight text box validators, two per
        /// pair. It runs once at construction and again after each excitation edit that passes
        /// validation, so the validators always test against the view model's latest limits.
        /// </summary>
        private void UpdateValidationLimits()
        {
            this.mExWLValidator.MaxExcitationRange = this.mTuneWLSettingsViewModel.MaxExcitation;
            this.mExWLValidator.MinExcitationRange = this.mTuneWLSettingsViewModel.MinExcitation;

            this.mEmWLValidator.MaxEmissionRange = this.mTuneWLSettingsViewModel.MaxEmission;
            this.mEmWLValidator.MinEmissionRange = this.mTuneWLSettingsViewModel.MinEmission;

            this.mExWL2Validator.MaxExcitationRange = this.mTuneWLSettingsViewModel.MaxExcitation2;
            this.mExWL2Validator.MinExcitationRange = this.mTuneWLSettingsViewModel.MinExcitation2;

            this.mEmWL2Validator.MaxEmissionRange = this.mTuneWLSettingsViewModel.MaxEmission2;
            this.mEmWL2Validator.MinEmissionRange = this.mTuneWLSettingsViewModel.MinEmission2;

            this.mExWL3Validator.MaxExcitationRange = this.mTuneWLSettingsViewModel.MaxExcitation3;
            this.mExWL3Validator.MinExcitationRange = this.mTuneWLSettingsViewModel.MinExcitation3;

            this.mEmWL3Validator.MaxEmissionRange = this.mTuneWLSettingsViewModel.MaxEmission3;
            this.mEmWL3Validator.MinEmissionRange = this.mTuneWLSettingsViewModel.MinEmission3;

            this.mExWL4Validator.MaxExcitationRange = this.mTuneWLSettingsViewModel.MaxExcitation4;
            this.mExWL4Validator.MinExcitationRange = this.mTuneWLSettingsViewModel.MinExcitation4;

            this.mEmWL4Validator.MaxEmissionRange = this.mTuneWLSettingsViewModel.MaxEmission4;
            this.mEmWL4Validator.MinEmissionRange = this.mTuneWLSettingsViewModel.MinEmission4;
        }

        #endregion

        #region  UI functions        
        /// <summary>
        /// Excitation 1 counts as an error only in known-wavelength mode; in unknown mode any
        /// validation error left on the text box is ignored.
        /// </summary>
        private bool IsExcitationInError
        {
            get
            {
                if (mTuneWLSettingsViewModel.UnknownWavelengths)
                    return false;

                // Reads WPF's attached Validation.HasError, which the binding validators on
                // txtExWL set.
                return System.Windows.Controls.Validation.GetHasError(txtExWL);
            }
        }

        private bool IsEmissionInError
        {
            get
            {
                if (mTuneWLSettingsViewModel.UnknownWavelengths)
                    return false;

                return System.Windows.Controls.Validation.GetHasError(txtEmWL);
            }
        }


        /// <summary>
        /// Pairs 2 to 4 are also ignored when fewer pairs are selected than their index. For
        /// example, with NrOfWavelengthPairsSelected = 2, pairs 3 and 4 report false even if their
        /// text boxes hold invalid text.
        /// </summary>
        private bool IsExcitation2InError
        {
            get
            {
                if (mTuneWLSettingsViewModel.UnknownWavelengths ||
                    mTuneWLSettingsViewModel.NrOfWavelengthPairsSelected < 2)
                    return false;

                return System.Windows.Controls.Validation.GetHasError(txtExWL2);
            }
        }

        private bool IsEmission2InError
        {
            get
            {
                if (mTuneWLSettingsViewModel.UnknownWavelengths ||
                    mTuneWLSettingsViewModel.NrOfWavelengthPairsSelected < 2)
                    return false;

                return System.Windows.Controls.Validation.GetHasError(txtEmWL2);
            }
        }

        private bool IsExcitation3InError
        {
            get
            {
                if (mTuneWLSettingsViewModel.UnknownWavelengths ||
                    mTuneWLSettingsViewModel.NrOfWavelengthPairsSelected < 3)
                    return false;

                return System.Windows.Controls.Validation.GetHasError(txtExWL3);
            }
        }

        private bool IsEmission3InError
        {
            get
            {
                if (mTuneWLSettingsViewModel.UnknownWavelengths ||
                    mTuneWLSettingsViewModel.NrOfWavelengthPairsSelected < 3)
                    return false;

                return System.Windows.Controls.Validation.GetHasError(txtEmWL3);
            }
        }


        private bool IsExcitation4InError
        {
            get
            {
                if (mTuneWLSettingsViewModel.UnknownWavelengths ||
                    mTuneWLSettingsViewModel.NrOfWavelengthPairsSelected < 4)
                    return false;

                return System.Windows.Controls.Validation.GetHasError(txtExWL4);
            }
        }

        private bool IsEmission4InError
        {
            get
            {
                if (mTuneWLSettingsViewModel.UnknownWavelengths ||
                    mTuneWLSettingsViewModel.NrOfWavelengthPairsSelected < 4)
                    return false;

                return System.Windows.Controls.Validation.GetHasError(txtEmWL4);
            }
        }




        /// <summary>
        /// errorString is always empty; callers get only the boolean from IsAnyControlInError and
        /// no message.
        /// </summary>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            return IsAnyControlInError;
        }

        private bool IsAnyControlInError
        {
            get
            {
                // ORs all eight per-box checks and stops at the first true, so only boxes that
                // count in the current mode and pair count can make the control invalid.
                return (IsExcitationInError || IsEmissionInError ||
                     IsExcitation2InError || IsEmission2InError ||
                     IsExcitation3InError || IsEmission3InError ||
                     IsExcitation4InError || IsEmission4InError) ? true : false;
            }
        }

        #region  Event handler for Excitation Emission wavelength set by user.

        /// <summary>
        /// If the new excitation text is valid, the limits are re-read and the paired emission
        /// binding is pushed to its source again, so the emission validator runs against the
        /// refreshed ranges. The error flag is updated either way.
        /// </summary>
        private void txtExWL_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if ((!IsExcitationInError))
            {
                UpdateValidationLimits();
                txtEmWL.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).UpdateSource();
            }

            mTuneWLSettingsViewModel.IsError = IsAnyControlInError;
        }

        /// <summary>
        /// Emission edits only refresh the combined error flag.
        /// </summary>
        private void txtEmWL_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (!IsEmissionInError)
            {
            }

            mTuneWLSettingsViewModel.IsError = IsAnyControlInError;
        }

        /// <summary>
        /// Same sequence as pair 1, applied to the second excitation/emission pair.
        /// </summary>
        private void txtExWL2_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if ((!IsExcitation2InError))
            {
                UpdateValidationLimits();
                txtEmWL2.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).UpdateSource();
            }

            mTuneWLSettingsViewModel.IsError = IsAnyControlInError;
        }

        private void txtEmWL2_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (!IsEmission2InError)
            {
            }

            mTuneWLSettingsViewModel.IsError = IsAnyControlInError;
        }

        /// <summary>
        /// Same sequence as pair 1, applied to the third pair.
        /// </summary>
        private void txtExWL3_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if ((!IsExcitation3InError))
            {
                UpdateValidationLimits();
                txtEmWL3.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).UpdateSource();
            }

            mTuneWLSettingsViewModel.IsError = IsAnyControlInError;
        }

        private void txtEmWL3_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (!IsEmission3InError)
            {
            }

            mTuneWLSettingsViewModel.IsError = IsAnyControlInError;
        }

        /// <summary>
        /// Same sequence as pair 1, applied to the fourth pair.
        /// </summary>
        private void txtExWL4_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if ((!IsExcitation4InError))
            {
                UpdateValidationLimits();
                txtEmWL4.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).UpdateSource();
            }

            mTuneWLSettingsViewModel.IsError = IsAnyControlInError;
        }

        private void txtEmWL4_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (!IsEmission4InError)
            {
            }

            mTuneWLSettingsViewModel.IsError = IsAnyControlInError;
        }

        private void RadioButtonUnknown_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Setting unknown mode first makes every per-box check return false, so the IsError
            // computed on the next line is false.
            this.mTuneWLSettingsViewModel.UnknownWavelengths = true;
            this.mTuneWLSettingsViewModel.IsError = IsAnyControlInError;

            // Resets the combo box to its first entry when switching to unknown wavelengths.
            this.comboWaveLength.SelectedIndex = 0;

            //Set default value for all WL pairs
            Default1WLPairAndClearErrors();
            // All four pairs are reset, not just the visible ones, so no stale values or
            // validation marks are left when the user switches back to known mode.
            Default2WLPairAndClearErrors();
            Default3WLPairAndClearErrors();
            Default4WLPairAndClearErrors();
        }

        /// <summary>
        /// Resets pair 1 in the view model, then clears the validation error on the emission
        /// binding only; the excitation binding is not cleared here.
        /// </summary>
        private void Default1WLPairAndClearErrors()
        {
            this.mTuneWLSettingsViewModel.SetWlPair1ToDefaultValues();

            //Clear any error
            System.Windows.Controls.Validation.ClearInvalid(txtEmWL.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty));
        }

        /// <summary>
        /// Pair 2 counterpart of Default1WLPairAndClearErrors.
        /// </summary>
        private void Default2WLPairAndClearErrors()
        {
            this.mTuneWLSettingsViewModel.SetWlPair2ToDefaultValues();

            //Clear any error
            System.Windows.Controls.Validation.ClearInvalid(txtEmWL2.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty));
        }

        /// <summary>
        /// Pair 3 counterpart of Default1WLPairAndClearErrors.
        /// </summary>
        private void Default3WLPairAndClearErrors()
        {
            this.mTuneWLSettingsViewModel.SetWlPair3ToDefaultValues();

            //Clear any error
            System.Windows.Controls.Validation.ClearInvalid(txtEmWL3.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty));
        }

        /// <summary>
        /// Pair 4 counterpart of Default1WLPairAndClearErrors.
        /// </summary>
        private void Default4WLPairAndClearErrors()
        {
            this.mTuneWLSettingsViewModel.SetWlPair4ToDefaultValues();

            //Clear errors
            System.Windows.Controls.Validation.ClearInvalid(txtEmWL4.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty));
        }

        private void RadioButtonKnown_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.mTuneWLSettingsViewModel.KnownWavelengths = true;
            // Recomputed after the mode change, so existing text box errors count again when the
            // view model no longer reports unknown wavelengths.
            this.mTuneWLSettingsViewModel.IsError = IsAnyControlInError;
        }

        /// <summary>
        /// Runs only when the pair-2 panel becomes hidden while the main pair panel spExEm is still
        /// visible, for example when fewer pairs are selected. Pair 2 is then reset and the error
        /// flag recomputed. If spExEm is hidden too, nothing changes.
        /// </summary>
        private void spExEm2_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // For IsVisibleChanged, NewValue is a boxed bool, so the cast is valid.
            if (!((bool)e.NewValue))
            {
                if (spExEm.IsVisible)
                {
                    Default2WLPairAndClearErrors();

                    mTuneWLSettingsViewModel.IsError = IsAnyControlInError;
                }
            }
        }

        /// <summary>
        /// Pair 3 counterpart of the pair-2 visibility handler.
        /// </summary>
        private void spExEm3_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!((bool)e.NewValue))
            {
                if (spExEm.IsVisible)
                {
                    Default3WLPairAndClearErrors();

                    mTuneWLSettingsViewModel.IsError = IsAnyControlInError;
                }
            }
        }

        /// <summary>
        /// Pair 4 counterpart of the pair-2 visibility handler: hiding the panel while spExEm is
        /// visible resets pair 4 and refreshes IsError.
        /// </summary>
        private void spExEm4_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!((bool)e.NewValue))
            {
                if (spExEm.IsVisible)
                {
                    Default4WLPairAndClearErrors();

                    mTuneWLSettingsViewModel.IsError = IsAnyControlInError;
                }
            }
        }

        #endregion
        #endregion  UI functions

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
