/*
 * Code-behind for the image-setup tab, built on SetupSettingsUIBase, which supplies the settings
 * and pane view models. It binds the settings view model, wires the plate control once loaded, and
 * sends the max and min image buttons and their double-clicks to the base class's left and right
 * image handlers. Auto exposure first checks the wavelength settings and then the instrument
 * state, showing a message box and stopping at the first failure. Each text change in the focus or
 * exposure fields re-reads the channel error flag, raises an error-state event for the tab and
 * refreshes the summary.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.PlateControl;
using GALRARIX.Utilities;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.LMBPlugIn.SettingsViewController;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
using MaxlineSettingsPaneViewModel = SoftMaxPro.Readers.SettingsViewController.MaxlineSettingsPaneViewModel;

namespace SoftMaxPro.LMBPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for ParadigmImageSetupSettingsUI.xaml
    /// </summary>
    public partial class ParadigmImageSetupSettingsUI : SetupSettingsUIBase
    {
        /// <summary>
        /// The image setup settings view model
        /// </summary>
        private readonly ParadigmImageSettingViewModel mParadigmImageSettingsViewModel;

        /// <summary>
        /// A static constructor runs once, before the first instance is created, so the imaging
        /// runtime is initialised before any of these controls is built.
        /// </summary>
        static ParadigmImageSetupSettingsUI()
        {
            ImagingAPIRuntimeController.Instance.Init();
        }

        public ParadigmImageSetupSettingsUI(LMBSettingsPaneViewModel settingsModel)
            : base(settingsModel)
        {
            // The 'as' cast leaves this null if the base view model is another type; IsError and
            // Click_AutoExposure use it directly, so they rely on this cast succeeding.
            this.mParadigmImageSettingsViewModel = this.SettingsViewModel as ParadigmImageSettingViewModel;

            // The watch log times the constructor and reports the time before and during
            // InitializeComponent.
            var watchLog = WatchLogHelper.GetWatchLog("ParadigmImageSetupSettingsUI");
            watchLog.Start("Constructor");

            watchLog.StopReportAndRestart("Before Initialize time");
            this.InitializeComponent();
            watchLog.StopReportAndReset("Initialize time");
            // Set after InitializeComponent, so the XAML elements exist when the view model is
            // bound to them.
            this.DataContext = this.SettingsViewModel;
           
            // Select the default maxValue button
            SettingsViewModel.SelectMaxIntensity(true);
            watchLog.Done();
        }

        /// <summary>
        /// Method to get help information for current settings tab
        /// </summary>
        /// <returns>returns help parameter suite object</returns>
        protected override ParameterSuite GetHelpInformation()
        {
            // Looks up the help suite for the image setup tab from the pane's current settings.
            return new ResourceHelper().GetHelpParameterSuiteForSettingsTab(LmbReaderSettingsTabType.ImageSetup, SettingsPaneViewModel.Settings);
        }

        /// <summary>
        /// The plate control gets its own DataContext, the plate view model, instead of inheriting
        /// the settings view model; DoDispose removes the handler attached here.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Set the DataContext of the well plate after everything has been setup.
            this.mPlateControl.DataContext = this.SettingsViewModel.PlateControlViewModel;
            this.mPlateControl.SelectionCompleted += this.mPlateControl_SelectionCompleted;
        }

        private void mPlateControl_SelectionCompleted(object sender, EventArgs e)
        {
            // Each completed selection on the plate is copied into the settings.
            SettingsViewModel.AssignCurrentSelection();
        }

        private void _maxImage_ButtonDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The max image is the left image and the min image the right one, matching the button
            // click handlers below.
            this.ProcessLeftImageDoubleClick(sender, e);
        }

        private void _minImage_ButtonDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.ProcessRightImageDoubleClick(sender, e);
        }

        /// <summary>
        /// Called by the base class before an image is acquired; a false result stops the operation
        /// after the message box has been shown.
        /// </summary>
        protected override bool ValidateSettingsBeforeImagingOperation()
        {
            var settingsError = string.Empty;
           
            if (!this.SettingsPaneViewModel.IsSettingsValidForImagingOperation(out settingsError))
            {
                MessageBox.Show(settingsError, Properties.Resources.InvalidSettingsDialogTitle, MessageBoxButton.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks only the wavelength settings via IsWavelengthSettingsValidForImagingOperation,
        /// unlike the full settings check above; used before auto exposure.
        /// </summary>
        protected bool ValidateSettingsBeforeAutoExpose()
        {
            var settingsError = string.Empty;

            if (!this.SettingsPaneViewModel.IsWavelengthSettingsValidForImagingOperation(out settingsError))
            {
                MessageBox.Show(settingsError, Properties.Resources.InvalidSettingsDialogTitle, MessageBoxButton.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reports instrument problems under a separate dialog caption from the settings errors.
        /// </summary>
        protected override bool ValidateInstrumentStateBeforeImagingOperation()
        {
            var iErrors = string.Empty;

            // Check for Instrument State
            if (!SettingsPaneViewModel.IsInstrumentReadyForImagingOperation(out iErrors))
            {
                MessageBox.Show(iErrors, Properties.Resources.InstrumentErrorDialogCaptionText, MessageBoxButton.OK);
                return false;
            }

            return true;
        }

        protected override string ProgressDialogMessage()
        {
            // Text for the progress dialog that the base class shows during image acquisition.
            return Properties.Resources.ImageAcquisitionInProgressDialogText;
        }

        /// <summary>
        /// Handle the mouse button click event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">routed event args</param>
        private void MaxImage_Button_Click(object sender, RoutedEventArgs e)
        {
            // The base handler receives the acquisition method as a delegate and runs it for the
            // left image.
            this.ProcessLeftImageButtonClick(this.SettingsViewModel.AcquireMaxImageForAllChannels);
        }

        /// <summary>
        /// Handle the mouse button click event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">routed event args</param>
        private void MinImage_Button_Click(object sender, RoutedEventArgs e)
        {
            // Same as the max button, but for the right image and min acquisition.
            this.ProcessRightImageButtonClick(this.SettingsViewModel.AcquireMinImageForAllChannels);
        }

        /// <summary>
        /// Does auto exposure based on the sender.
        /// </summary>
        /// <param name="sender">Justification="Argument is required by the event delegate signature that it is processing"</param>
        /// <param name="e">Justification="Argument is required by the event delegate signature that it is processing"</param>
        private void Click_AutoExposure(object sender, RoutedEventArgs e)
        {
            // Order matters: settings are checked before the instrument, so when both are wrong
            // only the settings error is shown.
            if (!this.ValidateSettingsBeforeAutoExpose())
            {
                return;
            }

            if (!this.ValidateInstrumentStateBeforeImagingOperation())
            {
                return;
            }

            // The clicked button's Tag carries the channel; a sender that is not a Button, or an
            // empty Tag, ends silently.
            var btn = sender as Button;
            if (btn == null)
            {
                return;
            }

            if (btn.Tag == null)
            {
                return;
            }

            // A Tag of another type becomes null through the 'as' cast and is passed on as null.
            this.mParadigmImageSettingsViewModel.DoAutoExposure(this.SettingsPaneViewModel, btn.Tag as ChannelImageAcquisitionSettingsViewModel);
        }

        private bool IsError()
        {
            // True when any channel setting on this tab is in error.
            return this.mParadigmImageSettingsViewModel.IsChannelSettingsInError;
        }

        #region ISettingsUserControl Methods

        public override bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;
            var isError = IsError();

            if (isError)
            {
                errorString = Properties.Resources.ImageSetupValidationError;
            }

            // The icon is refreshed on every query, so asking for the error state also updates the
            // tab header.
            UpdateErrorStatusIcon(isError);

            return isError;
        }
        #endregion
        protected override void DoDispose()
        {
            // Detaches the plate selection handler attached in UserControl_Loaded.
            if(mPlateControl != null)
                mPlateControl.SelectionCompleted -= mPlateControl_SelectionCompleted;
        }

        internal override ParadigmImageSettingViewModelBase GenerateViewModel(IMiniMaxSettings settings)
        {
            // Hands back the pane's existing image setup view model instead of building a new one
            // from the settings.
            return this.SettingsPaneViewModel.ImageSetupViewModel;
        }

        #region EventHandling

        private void mFocusControl_TextChanged(object sender, RoutedPropertyChangedEventArgs<string> e)
        {
            ValidateControls();
        }

        private void mExposureControl_TextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateControls();
        }

        private void ValidateControls()
        {
            // Called from both the focus and the exposure text handlers, so every edit
            // re-evaluates the error state and updates the summary.
            var isError = this.IsError();
            this.UpdateErrorStatusIcon(isError);
            SettingsPaneViewModel.RefreshSettingsSummary();
        }

        private void UpdateErrorStatusIcon(bool isError)
        {
            // The tab is identified by its header resource string, and IsInError carries the
            // current error flag.
            this.SettingsPaneViewModel.OnErrorStateChanged(new SoftMaxPro.ParadigmPlugIn.SettingsViewController.ErrorStateChangedEventArgs
            {
                ErrorTabId = Properties.Resources.ImageSetupHeader,
                IsInError = isError
            });
        }

        private void ChannelUIElement_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // Passes focus changes on channel elements to the base class handler.
            OnChannelGotFocus(sender, e);
        }
        #endregion

        protected override void DisposeViewModel()
        {
            // Unsubscribes from view model events only when a settings view model exists.
            if (this.SettingsViewModel != null)
            {
                this.UnsubscribeForViewModelEvents();
            }
        }
    }
}
