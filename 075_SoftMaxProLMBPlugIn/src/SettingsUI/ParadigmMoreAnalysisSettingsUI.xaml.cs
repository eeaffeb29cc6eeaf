/*
 * Provides the region-of-interest settings tab for image analysis on top of SetupSettingsUIBase.
 * The base constructor gets its view model from this class's GenerateViewModel, which reuses the
 * ROI view model held by the pane view model. When the tab loads in image-analysis mode with no
 * max-intensity image yet, it acquires one for all channels. It acquires again when the well popup
 * closes on a different well than the one chosen when the popup opened. The ROI checkbox and radio
 * handlers forward mode changes to that view model and refresh the pane's settings summary.
 */
using System;
using System.Windows;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsViewController;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateControl;
using GALRARIX.Utilities;
using SoftMaxPro.LMBPlugIn.SettingsViewController;

namespace SoftMaxPro.LMBPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for ParadigmMoreAnalysisSettingsUI.xaml
    /// </summary>
    public partial class ParadigmMoreAnalysisSettingsUI : SetupSettingsUIBase
    {
        private ParadigmImageAnalysisROISettingsViewModel mParadigmImageAnalysisROISettingsViewModel;
        private RowColumnBase _selectedRow;

        static ParadigmMoreAnalysisSettingsUI()
        {
            // A static constructor, so Init runs once per application domain, before the first
            // instance is built.
            ImagingAPIRuntimeController.Instance.Init();
        }

        public ParadigmMoreAnalysisSettingsUI(LMBSettingsPaneViewModel settingsPaneViewModel)
            : base(settingsPaneViewModel)
        {
            InitializeComponent();
            SettingsViewModel.RefreshMaxImageDisplay();
            // Binds the XAML to the image view model supplied by the base class.
            DataContext = SettingsViewModel;
            if (SettingsViewModel != null)
                SettingsViewModel.SelectMaxIntensity(true);
        }

        internal override ParadigmImageSettingViewModelBase GenerateViewModel(IMiniMaxSettings settings)
        {
            // Called from the base constructor before this constructor's body runs, so it can rely
            // only on SettingsPaneViewModel, which the base sets first.
            mParadigmImageAnalysisROISettingsViewModel = SettingsPaneViewModel.ImageROISettingsViewModel;
            return mParadigmImageAnalysisROISettingsViewModel;
        }

        protected override ParameterSuite GetHelpInformation()
        {
            if (SettingsPaneViewModel == null)
                return null;

            return new ResourceHelper().GetHelpParameterSuiteForSettingsTab(LmbReaderSettingsTabType.RegionOfInterest,
                                                                            SettingsPaneViewModel.Settings);
        }

        protected override void MaxWellChoose_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Records the well selected before the popup opens, so Popup_Closed can tell whether
            // the user picked a different one.
            _selectedRow = new RowColumn(SettingsViewModel.CurrentSelectedWell.RowIndex, SettingsViewModel.CurrentSelectedWell.ColumnIndex);

            base.MaxWellChoose_OnClick(sender, e);
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            mPlateControl.SelectionCompleted += mPlateControl_SelectionCompleted;
            // Acquires automatically only when no max image exists yet, so reloading the tab keeps
            // an image that was already acquired.
            if (MiniMaxSettings.IsImageAnalysisMode() && SettingsViewModel.MaxImageDataSet == null)
            {
                ProcessLeftImageButtonClick(SettingsViewModel.AcquireMaxImageForAllChannels); 
            }
        }

        private void mPlateControl_SelectionCompleted(object sender, EventArgs e)
        {
            // Copies the plate control's finished selection into the view model.
            SettingsViewModel.AssignCurrentSelection();
        }

        void Button_AcquireClick(object sender, System.Windows.RoutedEventArgs e)
        {
            ProcessLeftImageButtonClick(SettingsViewModel.AcquireMaxImageForAllChannels);
        }

        protected override bool ValidateSettingsBeforeImagingOperation()
        {
            string validationMessage;
            // A false result makes the base class skip acquisition after the user dismisses the
            // message.
            if (!SettingsPaneViewModel.IsSettingsValidForImagingOperation(out validationMessage))
            {
                MessageBox.Show(validationMessage, Properties.Resources.InvalidSettingsDialogTitle, MessageBoxButton.OK);
                return false;
            }

            return true;
        }

        protected override bool ValidateInstrumentStateBeforeImagingOperation()
        {
            String message;
            if (!SettingsPaneViewModel.IsInstrumentReadyForImagingOperation(out message))
            {
                MessageBox.Show(message, Properties.Resources.InstrumentErrorDialogCaptionText, MessageBoxButton.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does not check for errors. It pushes the ROI edits into the analysis settings and
        /// refreshes the summary, then always reports no error, so any caller checking the error
        /// state also commits the ROI settings.
        /// </summary>
        public override bool IsUserControlInErrorState(out string errorString)
        {
            var tmp = mParadigmImageAnalysisROISettingsViewModel;
            tmp.UpdateAnalysisSettingsForROI();
            SettingsPaneViewModel.RefreshSettingsSummary();
            errorString = string.Empty;
            return false;
        }

        private void mCheckRoiEnabled_Checked(object sender, RoutedEventArgs e)
        {
            // Reads IsRoiEnabled from the view model rather than the checkbox, so the binding must
            // already have updated it. When ROI is off, both mode radios are cleared so neither
            // edit nor draw mode stays selected.
            if (!mParadigmImageAnalysisROISettingsViewModel.IsRoiEnabled)
            {
                radioRoiEditMode.IsChecked = false;
                radioRoiDrawMode.IsChecked = false;
            }
            SettingsPaneViewModel.RefreshSettingsSummary();
        }

        private void mCheckRoiEnabled_UnChecked(object sender, RoutedEventArgs e)
        {
            if (!mParadigmImageAnalysisROISettingsViewModel.IsRoiEnabled)
            {
                radioRoiEditMode.IsChecked = false;
                radioRoiDrawMode.IsChecked = false;
            }
            SettingsPaneViewModel.RefreshSettingsSummary();
        }

        private void radioRoiEditMode_Checked(object sender, RoutedEventArgs e)
        {
            // Each radio switches the view model into its ROI mode. Clearing the radios above does
            // not raise these Checked handlers.
            mParadigmImageAnalysisROISettingsViewModel.OnCheckRoiEditingMode();
        }

        private void radioRoiDrawMode_Checked(object sender, RoutedEventArgs e)
        {
            mParadigmImageAnalysisROISettingsViewModel.OnCheckRoiDrawingMode();
        }   

        private void Popup_Closed(object sender, EventArgs e)
        {
            if (MiniMaxSettings.IsImageAnalysisMode())
            {
                // Compares the current well with the one captured in MaxWellChoose_OnClick. For
                // example, captured (row 1, column 2) and now (1, 3) differ, so a new image is
                // acquired; the same well leaves the image as it is.
                if (SettingsViewModel.CurrentSelectedWell.ColumnIndex != _selectedRow.ColumnIndex || _selectedRow.RowIndex != SettingsViewModel.CurrentSelectedWell.RowIndex)
                {
                    ProcessLeftImageButtonClick(SettingsViewModel.AcquireMaxImageForAllChannels); 
                }
            }
        }

        #region cleanup

        /// <summary>
        /// Unlike the base version, this override only detaches the event handlers and does not
        /// call Dispose on the view model, which came from SettingsPaneViewModel rather than being
        /// created here.
        /// </summary>
        protected override void DisposeViewModel()
        {
            if (SettingsViewModel != null)
            {
                UnsubscribeForViewModelEvents();
            }
        }
        #endregion
    }
}
