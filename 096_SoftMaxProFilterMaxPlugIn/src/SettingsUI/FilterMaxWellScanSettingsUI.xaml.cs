/*
 * Shows the well scan settings tab for the FilterMax reader. A ParadigmWellScanSettingsViewModel
 * built from the shared pane model is the data context. The control also gives the pane model the
 * help suite for the WellScanSetting tab. When the spacing slider, the density slider or a radio
 * button changes, the matching value is copied into wellScanSelectionControl. The control's
 * ScanPoints are then read again from the view model's GetScanPoints. The tab never reports a
 * validation error.
 */
using ResourceHelper = SoftMaxPro.FilterMaxPlugIn.Utilities.ResourceHelper;
using GALRARIX.Utilities;
using SoftMaxPro.FilterMaxPlugIn.SettingsViewController;
using SoftMaxPro.FilterMaxPlugIn.Utilities;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SoftMaxPro.FilterMaxPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for FilterMaxWellScanSettingsUI.xaml
    /// </summary>
    public sealed partial class FilterMaxWellScanSettingsUI : UserControl, ISettingsUserControl, IDisposable
    {
        private readonly ParadigmWellScanSettingsViewModel _mWellScanSettingsVc;
        private ParameterSuite _mHelpInformationParameterSuite;
        private readonly FilterMaxSettingsPaneViewModel _mViewModel;

        public FilterMaxWellScanSettingsUI(FilterMaxSettingsPaneViewModel settingsModel)
        {
            // Created before InitializeComponent, so the view model already exists if the XAML's
            // event handlers run while the control loads, since they all read GetScanPoints.
            _mWellScanSettingsVc = new ParadigmWellScanSettingsViewModel(settingsModel);
            InitializeComponent();
            DataContext = _mWellScanSettingsVc;
            _mViewModel = settingsModel;
            // Runs after _mViewModel is assigned, because the setter writes through it.
            HelpInformationParameterSuite = GetHelpInformation();
        }

        /// <summary>
        /// Write-only. Storing the suite also sets HelpParameterSuite on the pane model.
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                _mHelpInformationParameterSuite = value;
                _mViewModel.HelpParameterSuite = _mHelpInformationParameterSuite;
            }
        }

        private ParameterSuite GetHelpInformation()
        {
            return ResourceHelper.GetHelpParameterSuiteForSettingsTab(ReaderSettingsTabType.WellScanSetting, _mViewModel.Settings);
        }

        #region IReaderSettingsUserControl Members

        /// <summary>
        /// Explicit interface implementation. It always returns false with an empty message, so
        /// this tab never blocks on errors.
        /// </summary>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            errorString = String.Empty;
            return false;
        }
        #endregion IReaderSettingsUserControl Members

        #region eventhandlers
        /// <summary>
        /// Sliders the spacing value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedPropertyChangedEventArgs{Double}" /> instance containing the event data.</param>
        private void SliderSpacingValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Spacing is copied first, then ScanPoints is read again, so the selection control is
            // redrawn from the view model's current points.
            wellScanSelectionControl.PointSpacing = sliderSpacing.Value;
            wellScanSelectionControl.ScanPoints = _mWellScanSettingsVc.GetScanPoints;
        }

        /// <summary>
        /// Sliders the density value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedPropertyChangedEventArgs{Double}" /> instance containing the event data.</param>
        private void SliderDensityValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast drops the fraction, for example a slider value of 4.7 becomes 4 points.
            wellScanSelectionControl.NrOfPoints = (int)sliderDensity.Value;
            wellScanSelectionControl.ScanPoints = _mWellScanSettingsVc.GetScanPoints;
        }

        /// <summary>
        /// Radios the button click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void RadioButtonClick(object sender, RoutedEventArgs e)
        {
            // A radio button click changes no slider value. It only reads the scan points again
            // from the view model.
            wellScanSelectionControl.ScanPoints = _mWellScanSettingsVc.GetScanPoints;
        }
        #endregion eventhandlers

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion IDisposable Members
    }
}
