namespace SoftMaxProApp
{
    using System;
    using System.Globalization;
    using System.Windows;
    using SoftMaxPro.Logger;
    using Properties;
    using SoftMaxPro.ReaderInterface;
    using SoftMaxPro.ViewController;
    using SoftMaxPro.Utilities;
    using GALRARIX.PlateMap;

    /// <summary>
    /// User control that hosts the external data control of a plate section
    /// and opens the zoomed well view of the current reader settings.
    /// </summary>  

    public sealed partial class PlateSectionExternalDataUserControl : PlateSectionUserControlBase, IDisposable
    {
        #region members
        private PlateOrCuvetteSetSection mViewModel;

        private bool mIsDisposed;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the control and hosts the external data control of the section.
        /// </summary>
        /// <param name="plateSection">PlateOrCuvetteSetSection</param>
        public PlateSectionExternalDataUserControl(PlateOrCuvetteSetSection plateSection)
        {
            InitializeComponent();

            if (plateSection != null && plateSection.ExternalDataControl != null)
            {
                UIElement ui = plateSection.ExternalDataControl.GetControlUI();
                if (ui != null)
                {
                    mMainGrid.Children.Add(ui);
                }
            }

            mViewModel = plateSection;
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// Override to return standard size for dialog.
        /// </summary>
        /// <param name="availableSize">Indicates incoming Dialog size</param>
        /// <returns>Return new size</returns>
        protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
        {
 	        // Dialog box must be of this width and height
            return new Size(100, 380);
        }

        /// <summary>
        /// Override to set current arrange with with less border size.
        /// </summary>
        /// <param name="finalSize">Indicate dialog size</param>
        /// <returns> Current size</returns>
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
        {
            // Deduct border in original size respecting different border size 
            // at different sides. So we are decreasing dialog box size in dialog border size
            Size unifSize = new Size((finalSize.Width - BorderThickness.Left), (finalSize.Height - -BorderThickness.Bottom));
            // The height is replaced by the fixed measured height of 380, so only the width
            // follows the border deduction; for example, a final size of 120 by 400 with a left
            // border of 2 arranges at 118 by 380.
            unifSize = new Size(unifSize.Width, this.MeasureOverride(unifSize).Height);
            return base.ArrangeOverride(unifSize);
        }

        /// <summary>
        /// Show zoomed graph window 
        /// </summary>
        public override void ShowZoomedGraphWindow()
        {
            // Zoom is offered only when the reader settings implement the version 2 interface and
            // report the zoom well control as available; otherwise the call does nothing.
            if (mViewModel != null && mViewModel.CurrentReaderSettings is IReaderSettingBaseVersion2 && (mViewModel.CurrentReaderSettings as IReaderSettingBaseVersion2).IsZoomWellControlAvailable() )
            {
                ShowSettingsWellZoomControl();
            }
        }

        /// <summary>
        /// This wrapper turns any failure while opening the zoom view into an error message box, so
        /// the exception does not propagate to the caller.
        /// </summary>
        private void ShowSettingsWellZoomControl()
        {
            try
            {
                ShowSettingsZoomWellControl();
            }

            catch(Exception exc)
            {
                // error message must be shown if something went wrong
                MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Properties.Resources.ZoomWellWindowError, exc.Message), ApplicationSettingsHelper.GetSmpApplicationName(), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Returns null when the settings do not implement the version 2 interface; the callers
        /// accept a null control.
        /// </summary>
        private IZoomWellControl GetZoomWellControl()
        {
            IReaderSettingBaseVersion2 settingBase = mViewModel.CurrentReaderSettings as IReaderSettingBaseVersion2;

            if (settingBase != null)
            {
                return settingBase.GetZoomWellControl(this.mViewModel.GetPlateInfo());
            }

            return null;
        }

        /// <summary>
        /// Shows ZoomWell control settings.
        /// </summary>
        public void ShowSettingsZoomWellControl()
        {
            // Returning here keeps the using block below from receiving a control that could never
            // be obtained from these settings.
            if (!(this.mViewModel.CurrentReaderSettings is IReaderSettingBaseVersion2))
            {
                // if since reader-specific the IZoomWellControl not implemented => don't show anything
                return;
            }

            // The zoom control is disposed once the custom action or the modal window has
            // finished.
            using (IZoomWellControl zoomWellControl = this.GetZoomWellControl())
            {
                // A custom action takes precedence over the window: when the control performs one,
                // the zoom window is not opened.
                if (this.ProcessZoomWellCustomAction(zoomWellControl))
                {
                    // do nothing after custom well zoom action
                }
                else
                {
                    this.ProcessWellZoomWindow(zoomWellControl);
                }
            }
        }

        /// <summary>
        /// Returns false when the control is not version 1 or has no custom action, so the caller
        /// falls back to the window; returns true once the action has run.
        /// </summary>
        private bool ProcessZoomWellCustomAction(IZoomWellControl control)
        {
            IZoomWellControlVer1 control1 = control as IZoomWellControlVer1;

            if (control1 == null || !control1.IsCustomAction)
            {
                return false;
            }

            try
            {
                lock (control1)
                {
                    // The action receives the selected wells or cuvettes, the plate info and the
                    // external data together; when no settings object is produced, nothing is
                    // executed and true is still returned.
                    IZoomControlCustomActionSettings customActionInfo = ZoomControlCustomActionSettings.Generate(this.mViewModel.SelectedWellsOrCuvettes.Convert(), this.mViewModel.GetPlateInfo(), this.mViewModel.GetExternalData());
                    if (customActionInfo != null)
                    {
                        control1.CustomActionExecute(customActionInfo);
                    }
                }
            }
            catch (Exception exc)
            {
                // error message must be shown if something went wrong
                MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Properties.Resources.ZoomWellWindowError, exc.Message), ApplicationSettingsHelper.GetSmpApplicationName(), MessageBoxButton.OK, MessageBoxImage.Error);

                // The error has been shown to the user, but it is rethrown, so the outer handler
                // shows a second message for the same failure.
                throw;
            }

            return true;
        }

        /// <summary>
        /// Settings saved for this control identifier are loaded before the window opens and
        /// written back after it closes, so each control type keeps its own last state.
        /// </summary>
        private bool ProcessWellZoomWindow(IZoomWellControl control)
        {
            if (control == null || !control.IsWindow)
            {
                return false;
            }

            lock (this)
            {
                string controlKey = control.ControlUniqueID;
                string settings = GetWellZoomControlSettings(controlKey);

                using (IDisposable wellWindow = control.GetWellControlUI(this.mViewModel.GetZoomWellControlSettings(settings)))
                {
                    if (wellWindow == null)
                    {
                        // A null UI still counts as handled, because the control was a window
                        // type.
                        return true;
                    }

                    Window wellWindowAsWindow = wellWindow as Window;

                    if (wellWindowAsWindow != null)
                    {
                        // Owning the window by the main window keeps it above the application and
                        // out of the taskbar while it is shown modally.
                        wellWindowAsWindow.Owner = Application.Current.MainWindow;

                        wellWindowAsWindow.ShowInTaskbar = false;
                        wellWindowAsWindow.ShowActivated = true;
                        wellWindowAsWindow.ShowDialog();
                        // This point is reached only after the modal dialog has closed, so the
                        // settings saved are the ones the user left.
                        SaveWellZoomControlSettings(controlKey, control.GetSerializedSettings);
                    }
                }
            }

            return true;
        }

        private static string GetWellZoomControlRegistryKey(string controlID)
        {
            // The key has the form "WellZoomControls_<id>\"; for example, an id of "A1" gives
            // "WellZoomControls_A1\".
            return string.Format(CultureInfo.CurrentCulture, "{0}_{1}\\", "WellZoomControls", controlID);
        }

        private static string GetWellZoomControlSettings(string controlID)
        {
            string key = GetWellZoomControlRegistryKey(controlID);

            try
            {
                return SettingsUtility.GetAppSetting(key, string.Empty);
            }
            catch (Exception exception)
            {
                // cannot read from AppConfig
                SmpLogger.Error("Cannot read WellZoomControl setting from config file. Error: " + exception);

                // A read failure is logged and treated as having no saved settings, so the window
                // still opens with its defaults.
                return string.Empty;
            }
        }

        private static void SaveWellZoomControlSettings(string controlID, string settings)
        {
            string key = GetWellZoomControlRegistryKey(controlID);

            try
            {
                SettingsUtility.AddOrUpdateAppSetting(key, settings);
            }
            catch (Exception exception)
            {
                // cannot write to AppConfig
                SmpLogger.Error("Cannot read WellZoomControl setting from config file. Error: " + exception);
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose control
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!mIsDisposed)
            {
                if (disposing)
                {
                    // Detaching the hosted external UI lets that element be placed in another
                    // parent later.
                    if (mMainGrid.Children.Count > 0)
                    {
                        mMainGrid.Children.Clear();
                    }
                }
            }

            mIsDisposed = true;
        }
        #endregion
    }
}
