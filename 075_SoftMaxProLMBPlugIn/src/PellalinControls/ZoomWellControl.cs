/*
 * Zoom-well plugin control that reports itself as the window type and keeps one zoom window at a
 * time. Each GetWellControlUI call first disposes the previous view model and window. It then
 * either refuses more than four wells with a message box and returns null, or builds a
 * WellZoomWindowViewModel from the stored experiment info and site count and returns a new
 * WellZoomWindow. GetSerializedSettings reads the configuration from the latest view model, and
 * Dispose releases the last window once.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using SoftMaxPro.DynamicHelp;

using GALRARIX.CommonComponents.PluginFramework;

using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;
using SoftMaxPro.LMBPlugIn.Properties;

namespace SoftMaxPro.LMBPlugIn.PellalinControls
{
    /// <summary>
    /// This class is exported by the Pellalin plugin. The ZoomWell plugin framework calls this class to
    /// get either "window" or "usercontrol" type of zoom well control. Pellalin only has the window type
    /// of zoom well control at this moment.
    /// </summary>
    internal class ZoomWellControl : EventClassDisposable, IZoomWellControl
    {
        #region Private Variables.
        /// <summary>
        /// These two fields hold the latest window and its view model; this class disposes both on
        /// the next request or on Dispose.
        /// </summary>
        private WellZoomWindow _currentWellZoomWindow = null;
        private WellZoomWindowViewModel _wellZoomWindowViewModel = null;
        private readonly LMBPlugIn.PellalinSystems.IExperimentInfo _experimentInfo;
        private readonly Settings.WellSites.Sites _numberOfSites;
        private bool _alreadyDisposed;
        #endregion

        #region Ctors and Static Methods

        internal static IZoomWellControl GetZoomWellControl(LMBSettings settings)
        {
            // Captures the experiment info and site count from the settings when the control is
            // created.
            return new ZoomWellControl(settings.ToAcquiredDataExperimentInfo(), settings.ImagingWellAreaSettings.Sites);
        }


        private ZoomWellControl(LMBPlugIn.PellalinSystems.IExperimentInfo experimentInfo, LMBPlugIn.Settings.WellSites.Sites numberOfSites)
        {
            _experimentInfo = experimentInfo;
            _numberOfSites = numberOfSites;
        }
        #endregion

        #region IZoomWellControl Members

        public bool IsUserControl
        {
            get { return false; }
        }

        public bool IsWindow
        {
            get { return true; }
        }

        public IDisposable GetWellControlUI(IZoomWellControlSettings zoomWellControlSettings)
        {
            // Cleanup runs before the well check, so a rejected request also drops the previous
            // window, and GetSerializedSettings then returns null.
            _CleanupZoomWindow();

            int numberOfWells = zoomWellControlSettings.WellSelection.Count();

            // Example: five selected wells show the error and return null, while four or fewer go
            // on; the 4 below fills the limit into the resource message.
            if (numberOfWells > 4)
            {
                MessageBox.Show(
                    string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.Well_Zoom_Maximum_Error,
                        4),
                    ApplicationSettingsHelper.GetSmpApplicationName(),
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                
                return null;
            }

            _wellZoomWindowViewModel = new WellZoomWindowViewModel(zoomWellControlSettings, _experimentInfo, _numberOfSites);
            _currentWellZoomWindow = new WellZoomWindow(_wellZoomWindowViewModel);

            // Returned as IDisposable; the control keeps its own reference and disposes this
            // window on the next call or on Dispose.
            return _currentWellZoomWindow;
        }

        public string GetSerializedSettings
        {
            get
            {
                // Null before any window is built or after a rejected request.
                return ((_wellZoomWindowViewModel == null)) ? null : _wellZoomWindowViewModel.GetSerializedConfiguration;
            }
        }

        public string ControlUniqueID
        {
            get { return "PellalinImagingZoomWellControl"; }
        }

        /// <summary>
        /// There are no events to hook, so error cleanup calls an empty UnhookEvents.
        /// </summary>
        protected override void HookEvents()
        {
        }

        protected override void OnErrorCleanUp()
        {
            UnhookEvents();
        }

        protected override void UnhookEvents()
        {
        }

        #endregion

        #region private methods

        /// <summary>
        /// Disposes the view model, which closes the facade's window view model, and then the
        /// window; clearing both fields makes repeated calls do nothing.
        /// </summary>
        private void _CleanupZoomWindow()
        {
            if (_wellZoomWindowViewModel != null)
            {
                _wellZoomWindowViewModel.Dispose();
                _wellZoomWindowViewModel = null;
            }

            if (_currentWellZoomWindow != null)
            {
                _currentWellZoomWindow.Dispose();
                _currentWellZoomWindow = null;
            }
        }
        #endregion

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            // The flag makes a second call return before base.Dispose runs again.
            if (_alreadyDisposed)
            {
                return;
            }

            if (disposing)
            {
                _CleanupZoomWindow();
            }

            base.Dispose(disposing);

            _alreadyDisposed = true;
        }

        #endregion
    }
}
