/*
 * Builds the WellZoomFacadeViewModel that a zoom window binds to. It starts either from saved zoom
 * settings plus the experiment's result path and a site grid, or from well datasets, names and a
 * configuration string. The facade's current configuration can be read back as a string, and
 * Dispose closes the facade's window view model once.
 */
using System;
using System.Collections.Generic;
using Pellalin.Analysis.Logic;
using Pellalin.NX.ViewModels;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using BelleRo.Utilities;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.LMBPlugIn.Settings.WellSites;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.LMBPlugIn.SettingsUI;

namespace SoftMaxPro.LMBPlugIn.PellalinControls
{
    internal class WellZoomWindowViewModel : NotifyPropertyChanged, IDisposable
    {
        #region Private Fields
        private bool _disposed;
        #endregion

        #region Static Methods

        /// <summary>
        /// This is a static constructor for the viewmodel. Is is used to init the API that allow the use of the IML 
        /// </summary>
        static WellZoomWindowViewModel()
        {
            ImagingAPIRuntimeController.Instance.Init();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Stays null when the first constructor gets no site map; the configuration getter and
        /// Dispose both check for that.
        /// </summary>
        public WellZoomFacadeViewModel WellZoomFacadeViewModel { get; private set; }

        #endregion

        #region Ctros

        internal WellZoomWindowViewModel(IZoomWellControlSettings wellZoomSettings, LMBPlugIn.PellalinSystems.IExperimentInfo experimentInfo, Settings.WellSites.Sites numberOfSites)
        {
            // The site count becomes a grid; a null map leaves the facade unset.
            ISiteMap siteMap = SiteMap.CreateSiteMap(numberOfSites);

            if (siteMap != null)
            {
                // The grid is passed as column count, then row count.
                WellZoomFacadeViewModel = WellZoomFacadeViewModel.CreateWellZoomFacadeViewModel(wellZoomSettings.Serializedconfiguration, experimentInfo.ResultSetPath,
                    wellZoomSettings.WellSelection,
                    siteMap.GetColumnCount(),
                    siteMap.GetRowCount());
            }
        }

        internal WellZoomWindowViewModel(IList<WellDataset> wells, IEnumerable<string> wellNames, string config)
        {
            WellZoomFacadeViewModel = WellZoomFacadeViewModel.CreateWellZoomFacadeViewModel(config, wells, wellNames);
        }
        #endregion

        #region internal Methods

        internal string GetSerializedConfiguration
        {
            get
            {
                // Returns null when no facade exists; otherwise asks the facade's window view
                // model for its current configuration.
                return WellZoomFacadeViewModel == null ? null : WellZoomFacadeViewModel.WellZoomWindowViewModel.GetConfigurationString();
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Closes the facade only if construction produced one.
                if (WellZoomFacadeViewModel != null)
                {
                    WellZoomFacadeViewModel.WellZoomWindowViewModel.Close();
                }
                // Cleared so the configuration getter returns null after disposal.
                WellZoomFacadeViewModel = null;
            }

            _disposed = true;
        }

        #endregion
    }
}
