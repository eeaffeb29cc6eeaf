/*
 * Hosts the image-analysis settings tab by taking the analysis view model from an LMB settings
 * pane and binding it as the DataContext. It hands that view model a callback that opens a modal
 * well-zoom window, whose layout is read from an application setting and saved back after the
 * window closes. The constructor subscribes to the static analysis wizard error handler and
 * Dispose detaches it; each reported error is shown in a modal box on the UI thread. Error and
 * navigation checks are forwarded to the view model and report no error when there is none.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pellalin.NX.ViewModels;
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.Utilities;
using SoftMaxPro.LMBPlugIn.PellalinControls;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.LMBPlugIn.SettingsViewController;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Utilities;
using MaxlineSettingsPaneViewModel = SoftMaxPro.Readers.SettingsViewController.MaxlineSettingsPaneViewModel;

#pragma warning disable S3887 // MakeClassImmutable

namespace SoftMaxPro.LMBPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for ParadigmImageAnalysisSettingsUI.xaml
    /// </summary>
    public partial class ParadigmImageAnalysisSettingsUI : UserControl, ISettingsUserControl, INavigationStepUserControl
    {
        /// <summary>
        /// Null when the constructor got a pane model that is not an LMBSettingsPaneViewModel, or
        /// the pane has no analysis view model; the zoom callback is only registered when this is
        /// set.
        /// </summary>
        private ParadigmImageAnalysisSettingsViewModel mParadigmImageAnalysisSettingsViewModel;
        /// <summary>
        /// Second half of the setting key built in GetWellZoomControlRegistryKey.
        /// </summary>
        private const string c_controlID = "AnalysisZoomWellControl";
        private readonly LMBSettingsPaneViewModel  _maxLineSettingViewModel;
        /// <summary>
        /// Written only by the HelpInformationParameterSuite setter, which also pushes the same
        /// value to the pane.
        /// </summary>
        private ParameterSuite mHelpInformationParameterSuite = null;
        private bool _disposed = false;

        /// <summary>
        /// A static constructor runs once, before the first instance is created, so the imaging
        /// runtime is initialised before any of these controls is built.
        /// </summary>
        static ParadigmImageAnalysisSettingsUI()
        {
            ImagingAPIRuntimeController.Instance.Init();
        }

        /// <summary>
        /// This constructor does not call InitializeComponent, so an instance built this way has no
        /// XAML content or bindings.
        /// </summary>
        public ParadigmImageAnalysisSettingsUI()
        {
        }

        /// <summary>
        /// Any pane model that is not an LMBSettingsPaneViewModel leaves the analysis view model
        /// null and no help suite is set.
        /// </summary>
        public ParadigmImageAnalysisSettingsUI(MaxlineSettingsPaneViewModel settingsModel)
        {
            this.InitializeComponent();
            // The 'as' cast yields null for other pane types instead of throwing.
            _maxLineSettingViewModel = settingsModel as LMBSettingsPaneViewModel;
            if (_maxLineSettingViewModel != null)
            {
                this.mParadigmImageAnalysisSettingsViewModel = _maxLineSettingViewModel.ImageAnalysisViewModel;
            }

            if (this.mParadigmImageAnalysisSettingsViewModel != null)
            {
                // The view model calls back into _ShowWellZoomView when it wants the zoom window
                // for an image type.
                this.mParadigmImageAnalysisSettingsViewModel.SetShowZoomWellCallback(this._ShowWellZoomView);
                this.DataContext = this.mParadigmImageAnalysisSettingsViewModel;
            }

            // The error handler is static, so this subscription keeps the control reachable until
            // Dispose removes it.
            AnalysisSetupWizardViewModel.ErrorHandler.OnError += this._HandlePellalinErrors;
            if (_maxLineSettingViewModel != null)
            {
                // Guarded because the help setter writes through _maxLineSettingViewModel.
                this.HelpInformationParameterSuite = this.GetHelpInformation();
            }
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // To make sure all the images are setup correctly (zoom window), after reps are refreshed.
            if (mParadigmImageAnalysisSettingsViewModel != null)
            {
                // WPF raises Loaded again each time the control is re-added to the visual tree, so
                // the images are refreshed on every such load.
                mParadigmImageAnalysisSettingsViewModel.UpdateAnalysisImages();
            }
        }

        /// <summary>
        /// Handles errors reported by the Pellalin Analysis Code
        /// </summary>
        /// <param name="sender">The Pellalin Analysis code</param>
        /// <param name="error">The Error Message</param>
        private void _HandlePellalinErrors(object sender, IComponentError error)
        {
            string errormessage; 
            // Errors can be raised from another thread, and WPF elements and windows may only be
            // touched on the dispatcher thread.
            if (this.Dispatcher.CheckAccess())
            {
                errormessage = ErrorFormatting.GetFirstAndLastErrorDescription(error);
                // Window.GetWindow returns null when the control is not hosted in a Window, so the
                // helper's parent search supplies the owner instead.
                ProgressDialogUtility.ShowMessageErrorBoxModal(Window.GetWindow(this) ?? PellalinControls.PellalinUIControlsHelper.FindParentWindow(this),
                    errormessage, Properties.Resources.SoftMaxProErrorDlgTitle, MessageBoxButton.OK);
            }
            else
            {
                // Off the UI thread the dialog is queued on the dispatcher, and Wait blocks the
                // reporting thread until the modal box has been closed.
                this.Dispatcher.BeginInvoke(new EventHandler((a, e) =>
                {
                    ProgressDialogUtility.ShowMessageErrorBoxModal(Window.GetWindow(this) ?? PellalinControls.PellalinUIControlsHelper.FindParentWindow(this),
                        ErrorFormatting.GetFirstAndLastErrorDescription(error),
                        Properties.Resources.SoftMaxProErrorDlgTitle, MessageBoxButton.OK);

                }), null, null).Wait();
            }
        }

        /// <summary>
        /// Write-only; requires _maxLineSettingViewModel to be set because the value is also stored
        /// on the pane as its help suite.
        /// </summary>
        private ParameterSuite HelpInformationParameterSuite
        {
            set
            {
                this.mHelpInformationParameterSuite = value;
                _maxLineSettingViewModel.HelpParameterSuite = mHelpInformationParameterSuite;
            }
        }

        private ParameterSuite GetHelpInformation()
        {
              return new ResourceHelper().GetHelpParameterSuiteForSettingsTab(LmbReaderSettingsTabType.ImageAnalysis, _maxLineSettingViewModel.Settings);
        }

        #region ISettingsUserControl Methods

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of any unmanaged resources
        /// See https://msdn.microsoft.com/en-us/library/ms244737.aspx for details
        /// </summary>
        /// <param name="disposing">Dispose any iDisposables</param>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }

            if (disposing)
            {
                // Clearing the DataContext and the field removes this control's bindings and
                // reference to the view model.
                this.DataContext = null;
                this.mParadigmImageAnalysisSettingsViewModel = null;
                AnalysisSetupWizardViewModel.ErrorHandler.OnError -= this._HandlePellalinErrors;
                // _setupViewModel is not declared among the fields above; its Content is cleared
                // here as part of teardown.
                this._setupViewModel.Content = null;
            }
            // Set even when disposing is false, so any later call returns at the first check.
            this._disposed = true;
        }

        /// <summary>
        /// Check if the user control is in error state
        /// </summary>
        /// <param name="errorString">error string</param>
        /// <returns>Returns true if the user control is in error state, otherwise returns false</returns>
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = string.Empty;

            // Without a view model there is nothing to check, so it reports no error with an empty
            // string.
            if(mParadigmImageAnalysisSettingsViewModel == null)
                return false;

            // The settings are refreshed first so the error text matches the current input; a null
            // or empty text gives false, while any other text gives true and is passed out.
            mParadigmImageAnalysisSettingsViewModel.UpdateAnalysisSettings();
            errorString = mParadigmImageAnalysisSettingsViewModel.AnalysisSettingsErrorText;
            return !string.IsNullOrEmpty(errorString);
        }

        private static string GetWellZoomControlRegistryKey()
        {
            // With the constant above the key is LMBPlugIn_AnalysisSetup_AnalysisZoomWellControl
            // followed by a backslash.
            return string.Format(CultureInfo.CurrentCulture, "{0}_{1}\\", "LMBPlugIn_AnalysisSetup", c_controlID);
        }
        /// <summary>
        /// Get the well zoom control sttings from config file
        /// </summary>
        /// <returns></returns>
        private static string GetWellZoomControlSettings()
        {
            var settingsKey = GetWellZoomControlRegistryKey();

            try
            {
                // If reading fails, the error is logged and an empty string is returned, so the
                // zoom window is given no saved layout.
                return SettingsUtility.GetAppSetting(settingsKey, String.Empty);
            }
            catch (Exception e)
            {
                LoggerHelper.Error(e.Message,true);
                return String.Empty;
            }
        }
        /// <summary>
        /// Save the well zoom control sttings into config file
        /// </summary>
        /// <param name="settings"></param>
        private static void SaveWellZoomControlSettings(string settings)
        {
            var settingsKey = GetWellZoomControlRegistryKey();

            try
            {
                // Failures are logged and dropped, so a failed save does not interrupt closing the
                // zoom window.
                SettingsUtility.AddOrUpdateAppSetting(settingsKey, settings);
            }
            catch (Exception e)
            {
                LoggerHelper.Error(e.Message,true);

            }
        }

        private void _ShowWellZoomView(ImageType imageType)
        {
            var settings = GetWellZoomControlSettings();
            // The stored string, possibly empty, is passed to the view model, which builds the
            // window's view model from it.
            var windowVm = mParadigmImageAnalysisSettingsViewModel.CreateWellZoomWindowVM(imageType, settings);
            // ShowDialog blocks until the window closes; only then is the serialized configuration
            // read and saved, so changes made in the window are stored, and the using block
            // disposes the window afterwards.
            using (var dlg = new WellZoomWindow(windowVm))
            {
                // Owning the dialog by the main window keeps it in front of the application
                // without its own taskbar entry.
                dlg.Owner = Application.Current.MainWindow;
                dlg.ShowInTaskbar = false;
                dlg.ShowActivated = true;
                // Modal dialog
                dlg.ShowDialog();
                // Save the persistent settings
                SaveWellZoomControlSettings(windowVm.GetSerializedConfiguration);
            }
        }

        public bool IsNavigationObjectInError(NavigationObject navigationObject)
        {
            // Returns false when no analysis view model was found.
            return this.mParadigmImageAnalysisSettingsViewModel?.IsNavigationObjectInError(navigationObject) ?? false;
        }

        #endregion

    }
}
#pragma warning restore S3887 // MakeClassImmutable
