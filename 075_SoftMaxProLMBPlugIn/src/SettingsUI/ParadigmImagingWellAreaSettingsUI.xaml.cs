/*
 * Shows the imaging well area tab. It creates and owns a ParadigmWellAreaSettingViewModel for the
 * pane, binds it before InitializeComponent and forwards radio button checks to it. The tab always
 * reports no error, and Dispose disposes the view model once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SoftMaxPro.LMBPlugIn.SettingsViewController;
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.Logging;
using SoftMaxPro.Readers.SettingsViewController;
using SoftMaxPro.Readers.SettingsModel;
using RadioButton = System.Windows.Controls.RadioButton;
using SoftMaxPro.Readers.SettingsUI;
using UserControl = System.Windows.Controls.UserControl;
using SoftMaxPro.ParadigmPlugIn.SettingsViewController;

namespace SoftMaxPro.LMBPlugIn.SettingsUI
{
    /// <summary>
    /// Interaction logic for ImagingWellAreaSettingsUI.xaml
    /// </summary>
    public partial class ParadigmImagingWellAreaSettingsUI : UserControl, ISettingsUserControl
    {
        private readonly ParadigmWellAreaSettingViewModel mViewModel;
        private bool _disposed = false;

        public ParadigmImagingWellAreaSettingsUI(ParadigmSettingsPaneViewModel settingsModel)
        {
            var watchLog = WatchLogHelper.GetWatchLog("ParadigmImagingWellAreaSettingsUI");
            watchLog.Start("Constructor");

            // This control creates the view model and is the one that disposes it.
            mViewModel = new ParadigmWellAreaSettingViewModel(settingsModel);
            var wellAreaVm = mViewModel;
            // The DataContext is set before InitializeComponent, so XAML elements inherit it as
            // soon as they are created.
            this.DataContext = wellAreaVm;

            watchLog.StopReportAndRestart("Before Initialize time");
            this.InitializeComponent();
            watchLog.StopReportAndReset("After component initialized");

            watchLog.Done();
        }

        /// <summary>
        /// This tab has no validation of its own, so it never blocks navigation.
        /// </summary>
        public bool IsUserControlInErrorState(out string errorString)
        {
            errorString = String.Empty;
            return false;
        }
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Every radio button wired to this handler triggers SitesConfigSelected, whichever one
            // was checked.
            mViewModel.SitesConfigSelected();
        }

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
            // Repeated calls return here, so the view model is disposed at most once.
            if (this._disposed)
            {
                return;
            }

            if (disposing)
            {
                if (this.mViewModel != null)
                {
                    // Disposes the view model created in the constructor.
                    this.mViewModel.Dispose();
                }
            }
            this._disposed = true;
        }

    }
}
