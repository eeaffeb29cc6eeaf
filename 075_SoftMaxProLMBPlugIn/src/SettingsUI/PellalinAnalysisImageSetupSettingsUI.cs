/*
 * A WPF page for image setup that binds to the settings view model from the base class and uses it
 * to acquire a maximum-intensity and a minimum-intensity image from chosen wells. On load it wires
 * up the plate control and acquires any image that has no data set yet, max first and then min.
 * When a well chooser is clicked, the current max or min well is recorded first. When the chooser
 * popup closes on a different well, the image for whichever intensity is selected is acquired
 * again. Settings checks always pass. The instrument check shows a message box and blocks the
 * imaging operation when the instrument is not ready.
 */
using System;
using System.Windows;
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.Utilities;
using SoftMaxPro.LMBPlugIn.SettingsViewController;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Constants;
using SoftMaxPro.LMBPlugIn.Properties;
using System.Windows.Controls;
using GALRARIX.CommonComponents.Logging;
using System.Windows.Input;

namespace SoftMaxPro.LMBPlugIn.SettingsUI
{
    public partial class PellalinAnalysisImageSetupSettingsUI : SetupSettingsUIBase
    {
        public static string TitleText
        {
            get { return Properties.Resources.Reanalysis_ImageSetupPageTitle; }
        }

        /// <summary>
        /// A static constructor runs before the first instance is built or a static member is used,
        /// so the imaging runtime is initialised before any page exists.
        /// </summary>
        static PellalinAnalysisImageSetupSettingsUI()
        {
            ImagingAPIRuntimeController.Instance.Init();
        }

        public PellalinAnalysisImageSetupSettingsUI(SoftMaxPro.LMBPlugIn.SettingsViewController.LMBSettingsPaneViewModel settingsModel)
            : base(settingsModel)
        {
            // The watch log times the constructor in steps, with one step around
            // InitializeComponent.
            var common = WatchLogHelper.GetWatchLog("PellalinAnalysisImageSetupSettingsUI");
            common.Start("Constructor");

            common.StopReportAndRestart("Before Initialize time");
            InitializeComponent();
            common.StopReportAndReset("Initialize time");

            // This is set after InitializeComponent so that the XAML bindings resolve against the
            // base class's settings view model.
            DataContext = SettingsViewModel;
            
            // Max intensity starts as the selection, so a well change made before any other
            // selection triggers max-image acquisition in Popup_Closed.
            SettingsViewModel.SelectMaxIntensity(selected: true);
            common.Done();
        }

        /// <summary>
        /// This page never reports an error, and the out string is always empty.
        /// </summary>
        public override bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            return false;
        }

        protected override ParameterSuite GetHelpInformation()
        {
            var helper = new ResourceHelper();
            return helper.GetHelpParameterSuiteForSettingsTab(LmbReaderSettingsTabType.ImageSetup, SettingsPaneViewModel.Settings);
        }

        protected override string ProgressDialogMessage()
        {
            return Properties.Resources.ImageRetrievalInProgressDialogText;
        }

        protected override void MaxWellChoose_OnClick(object sender, RoutedEventArgs e)
        {
            // This snapshots the current max well before the chooser opens, and Popup_Closed
            // compares against it to detect a change.
            _selectedRow = new GALRARIX.CommonComponents.PlateUtility.RowColumn(SettingsViewModel.MaxSelectedWellRowColumn.RowIndex, SettingsViewModel.MaxSelectedWellRowColumn.ColumnIndex);
            base.MaxWellChoose_OnClick(sender, e);
        }

        protected override void MinWellChoose_OnClick(object sender, RoutedEventArgs e)
        {
            // Same snapshot as for the max chooser, taken from the min well.
            _selectedRow = new GALRARIX.CommonComponents.PlateUtility.RowColumn(SettingsViewModel.MinSelectedWellRowColumn.RowIndex, SettingsViewModel.MinSelectedWellRowColumn.ColumnIndex);
            base.MinWellChoose_OnClick(sender, e);
        }

        internal override ParadigmImageSettingViewModelBase GenerateViewModel(IMiniMaxSettings settings)
        {
            return PellalinAnalysisImageSettingViewModel.Generate(settings);
        }

        /// <summary>
        /// Validates the settings.
        /// </summary>
        /// <returns>bool</returns>
        protected override bool ValidateSettingsBeforeImagingOperation()
        {
            // No settings are checked here, so imaging is never blocked by this step.
            return true;
        }

        /// <summary>
        /// Validates the instrument state.
        /// </summary>
        /// <returns>bool.</returns>
        protected override bool ValidateInstrumentStateBeforeImagingOperation()
        {
            string strApplicationRequestedState;
            // When the instrument is not ready, the out string carries the text shown to the user,
            // and the operation is refused by returning false.
            if (!this.SettingsPaneViewModel.IsInstrumentReadyForImagingOperation(out strApplicationRequestedState))
            {
                MessageBox.Show(strApplicationRequestedState, Properties.Resources.InstrumentErrorDialogCaptionText, MessageBoxButton.OK);
                return false;
            }
            return true;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            mPlateControl.DataContext = SettingsViewModel.PlateControlViewModel;
            mPlateControl.SelectionCompleted += mPlateControl_SelectionCompleted;
            mPlateControl.IsShowingColumnLabels = true;
            mPlateControl.IsShowingRowLabels = true;

            // An image is acquired only when none is held, so reloading a page that already has a
            // max image does not acquire again.
            if (SettingsViewModel.MaxImageDataSet == null)
            {
                ProcessLeftImageButtonClick(SettingsViewModel.AcquireMaxImageForAllChannels);
            }

            // The min image is skipped when the view model is cancelled or in error, so a cancel
            // or failure stops the second acquisition from starting.
            if (SettingsViewModel.MinImageDataSet == null && !SettingsViewModel.IsCancelled && !SettingsViewModel.IsError)
            {
                ProcessRightImageButtonClick(SettingsViewModel.AcquireMinImageForAllChannels);
            }
        }

        private void mPlateControl_SelectionCompleted(object sender, EventArgs e)
        {
            // The plate control's finished selection is pushed into the view model.
            SettingsViewModel.AssignCurrentSelection();
        }

        private void _maxImage_ButtonDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ProcessLeftImageDoubleClick(sender, e);
        }

        private void _minImage_ButtonDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ProcessRightImageDoubleClick(sender, e);
        }

        protected override void DoDispose()
        {
            // This unhooks the handler attached in UserControl_Loaded, so the disposed page no
            // longer receives selection events.
            if (mPlateControl != null)
            {
                mPlateControl.SelectionCompleted -= mPlateControl_SelectionCompleted;
            }
        }

        private void Popup_Closed(object sender, EventArgs e)
        {
            // Acquisition runs only when the row or the column differs from the snapshot. For
            // example, if the chooser opened on B3 and closed on B3, nothing happens; if it closed
            // on C3, the image is acquired again.
            if (SettingsViewModel.CurrentSelectedWell.ColumnIndex != _selectedRow.ColumnIndex ||
                _selectedRow.RowIndex != SettingsViewModel.CurrentSelectedWell.RowIndex)
            {
                // The branch follows the intensity that is currently selected, not which chooser
                // was clicked.
                if (SettingsViewModel.IsMaxIntensitySelected)
                {
                    ProcessLeftImageButtonClick(SettingsViewModel.AcquireMaxImageForAllChannels);
                }
                else
                {
                    ProcessRightImageButtonClick(SettingsViewModel.AcquireMinImageForAllChannels);
                }
            }
        }

        /// <summary>
        /// This is the well that was current when a chooser was last opened, set by the
        /// choose-click overrides.
        /// </summary>
        private RowColumnBase _selectedRow;
    }
}
