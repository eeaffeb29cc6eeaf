/*
 * Holds the single well-image display model behind the zoom window. The static constructor
 * initializes the imaging runtime before any instance exists. The constructor then loads the
 * dataset into MaxWellViewModel, and Dispose closes that model at most once.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Pellalin.NX.ViewModels;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using BelleRo.NX.Logic;
using BelleRo.Utilities;
using SoftMaxPro.LMBPlugIn.SettingsUI;

namespace SoftMaxPro.LMBPlugIn.PellalinControls
{
    internal class WellViewWindowZoomViewModel : NotifyPropertyChanged, IDisposable
    {
        static WellViewWindowZoomViewModel()
        {
            ImagingAPIRuntimeController.Instance.Init();
        }

        /// <summary>
        /// Created with a fresh query object before the constructor body calls SetWell on it.
        /// </summary>
        private WellImageDisplayViewModel _maxWellViewModel = new WellImageDisplayViewModel(new MeasurementQueryData());

        internal WellViewWindowZoomViewModel(IDataset datset, bool singleSite)
        {
            // Exceptions from SetWell are swallowed so that construction still succeeds and the
            // dialog can open.
            try
            {
                MaxWellViewModel.SetWell(datset, string.Empty, singleSite);
            }
            catch (Exception)
            {
                //Unable to display Thumbnails.
            }
        }

        #region Public Properties
        public WellImageDisplayViewModel MaxWellViewModel
        {
            get
            {
                return _maxWellViewModel;
            }
        }
        #endregion

        #region Dispose Methods
        bool _disposed;

        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "IDispose object only once.")]
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "_showImageViewModel")]
        protected virtual void Dispose(bool disposing)
        {
            // WellViewZoomWindow.DoDispose and the helper's using block can both dispose this
            // object. The flag turns every later call into a no-op, so Close runs only once.
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                if (_maxWellViewModel != null)
                {
                    _maxWellViewModel.Close();
                    // After disposal, MaxWellViewModel returns null.
                    _maxWellViewModel = null;
                }
            }
            _disposed = true;
        } 
        #endregion
    }
}
