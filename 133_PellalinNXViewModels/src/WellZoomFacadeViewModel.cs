/*
 * Builds a zoom window controller whose kind depends on the UseExternalWellViewerApplication
 * app.config setting. A MultiWellAppControlViewModel is created when the setting parses as true,
 * and a MultiWellDatasetDisplayViewModel otherwise. Each factory wraps the controller first, then
 * loads the well data into it, and returns the wrapper. The wrapper forwards close and
 * configuration requests to the controller. Shutdown is static and goes through
 * ClientMessageChannel rather than through any instance.
 */
using System;
using System.Collections.Generic;
using Pellalin.Analysis.Logic;
using GALRARIX.CommonComponents.PlateUtility;

namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// ViewModel for a IWellZoomWindow
    /// </summary>
    public class WellZoomFacadeViewModel
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        public static WellZoomFacadeViewModel CreateWellZoomFacadeViewModel(
            string configuration, string datasetPath, IEnumerable<RowColumnBase> wellPositions, int xSiteCount, int ySiteCount)
        {
            // The wrapper is built before SetWellData runs; if loading throws, that wrapper is
            // never returned to the caller.
            IWellZoomWindowViewModel controller = _CreateWellZoomController();
            var returnValue = new WellZoomFacadeViewModel(controller);
            controller.SetWellData(configuration, datasetPath, wellPositions, xSiteCount, ySiteCount);
            return returnValue;
        }

        /// <summary>
        /// Follows the same sequence as the path-based overload, but takes in-memory datasets and
        /// their names.
        /// </summary>
        public static WellZoomFacadeViewModel CreateWellZoomFacadeViewModel(
            string configuration, IList<WellDataset> wells, IEnumerable<String> wellNames)
        {
            IWellZoomWindowViewModel controller = _CreateWellZoomController();
            var returnValue = new WellZoomFacadeViewModel(controller);
            controller.SetWellData(configuration, wells, wellNames);
            return returnValue;
        }
        private static IWellZoomWindowViewModel _CreateWellZoomController()
        {
            if (!_UseExternalWellViewerApplication())
            {
                IWellZoomWindowViewModel returnValue = new MultiWellDatasetDisplayViewModel();
                return returnValue;
            }
            return new MultiWellAppControlViewModel();
        }

        private static bool _UseExternalWellViewerApplication()
        {
            // Read the configuration setting to see whether we should use an external server application to show the well views.  
            // If the setting is malformed or non-existent, assume that we shouldn't.
            bool returnValue;
            // Boolean.TryParse accepts only "true" or "false", ignoring case. So "True" enables
            // the external viewer, while "1", "yes" or a missing key (null) all give false.
            if (Boolean.TryParse(System.Configuration.ConfigurationManager.AppSettings[AppConfigConstants.UseExternalWellViewerApplication], out returnValue))
            {
                return returnValue;
            }

            // setting is malformed or non-existent
            return false;

        }

        private WellZoomFacadeViewModel(IWellZoomWindowViewModel viewModel)
        {
            WellZoomWindowViewModel = viewModel;
        }

        public IWellZoomWindowViewModel WellZoomWindowViewModel { get; private set; }

        /// <summary>
        /// The flag is set before the controller is called. Any repeated call, including one made
        /// while the controller is still closing, therefore reaches the controller only once.
        /// </summary>
        public void Close()
        {
            if (!_isClosing)
            {
                _isClosing = true;
                WellZoomWindowViewModel.Close();
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public String GetConfigurationString()
        {
            return WellZoomWindowViewModel.GetConfigurationString();
        }

        /// <summary>
        /// Static call: it sends the shutdown request through ClientMessageChannel and does not
        /// touch any controller that this class created.
        /// </summary>
        public static void Shutdown()
        {
            ClientMessageChannel.RequestWellViewerShutdown();
        }

        private Boolean _isClosing;
    }
}
