/*
 * Code-behind for the well scan settings tab. It wraps the settings pane view model in a well scan
 * view model, binds the tab to it, and hands the pane this tab's help suite. Slider moves and
 * radio button clicks update wellScanSelectionControl and then reload its scan points from the
 * view model. The tab never reports an error state.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsUI;
using GALRARIX.Utilities;

namespace SoftMaxPro.ParadigmPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for ParadigmWellScanSettingsUI.xaml
    /// </summary>
    public sealed partial class ParadigmWellScanSettingsUI : UserControl, ISettingsUserControl
    {
        private readonly ParadigmWellScanSettingsViewModel _mWellScanSettingsVc;
        private ParameterSuite _mHelpInformationParameterSuite;
        private readonly ParadigmSettingsPaneViewModel _mViewModel;

        /// <summary>
        /// Initializes a new instance of <see cref="ParadigmWellScanSettingsUI"/>.
        /// </summary>
        /// <param name="settingsModel"> The view model of the settings pane. </param>
        public ParadigmWellScanSettingsUI(ParadigmSettingsPaneViewModel settingsModel)
        {
            // Created before InitializeComponent, unlike the sibling tabs.
            _mWellScanSettingsVc = new ParadigmWellScanSettingsViewModel(settingsModel);
            InitializeComponent();
            DataContext = _mWellScanSettingsVc;
            _mViewModel = settingsModel;
            // Must follow the assignment of _mViewModel, which both GetHelpInformation and the
            // setter use.
            HelpInformationParameterSuite = GetHelpInformation();
        }

        /// <summary>
        /// Sets the parameter suite used by the ParadigmWellScanSettingsUI
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                _mHelpInformationParameterSuite = value;
                _mViewModel.HelpParameterSuite = _mHelpInformationParameterSuite;
            }
        }

        /// <summary> 
        /// Returns the HelpInformationParameterSuite of this Control. 
        /// </summary> 
        /// <returns> ParameterSuite of the Settings UserControl </returns> 
        private ParameterSuite GetHelpInformation()
        {
            // Same lookup as the other tabs, using the WellScan tab's resource key.
            return _mViewModel.GetResourceHelper.GetHelpParameterSuiteForSettingsTab(ResourceHelper.SettingsTabTypeResourceKeyMap[ReaderSettingsTabType.WellScan], _mViewModel.Settings);
        }

        #region ISettingsUserControl Members

        /// <summary>
        /// Explicit implementation, so it can only be called through the interface, and it always
        /// returns false with an empty message.
        /// </summary>
        bool ISettingsUserControl.IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            return false;
        }

        #endregion

        private void SliderSpacingValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The spacing is set first, then ScanPoints is replaced with the view model's current
            // list.
            wellScanSelectionControl.PointSpacing = sliderSpacing.Value;
            wellScanSelectionControl.ScanPoints = _mWellScanSettingsVc.GetScanPoints;
        }

        private void SliderDensityValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates the slider value, so 7.8 gives 7 points.
            wellScanSelectionControl.NrOfPoints = (int)sliderDensity.Value;
            wellScanSelectionControl.ScanPoints = _mWellScanSettingsVc.GetScanPoints;
        }

        private void RadioButtonClick(object sender, RoutedEventArgs e)
        {
            // A radio click changes no control property and only reloads the scan points.
            wellScanSelectionControl.ScanPoints = _mWellScanSettingsVc.GetScanPoints;
        }

        #region IDisposable Members

        public void Dispose()
        {
        }
        #endregion
    }
}
