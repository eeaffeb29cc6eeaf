/*
 * Wraps a WellViewDisplayViewModel for one well, built either from a dataset or from image paths
 * laid out by a site map with per-channel values. The constructor used decides how
 * SetChannelToDisplay maps requested values to display indices: through the dataset's channel
 * wavelengths or through the stored channel list. Construction errors are swallowed, so fields set
 * before a failure stay set. Closing closes the display model, while Dispose only marks the
 * instance disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pellalin.NX.ViewModels;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using BelleRo.Utilities;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using SoftMaxPro.LMBPlugIn.Settings.WellSites;

namespace SoftMaxPro.LMBPlugIn.PellalinControls
{
    internal class WellViewWindowViewModel : NotifyPropertyChanged, IDisposable
    {
        #region Private Fields
        private readonly WellViewDisplayViewModel _multiWellDisplayModel;
        private readonly IDataset _dataset;
        private readonly IEnumerable<double> _channels;
        private bool _disposed;
        #endregion

        #region Static Methods

        /// <summary>
        /// This is a static constructor for the viewmodel. Is is used to init the API that allow the use of the IML 
        /// </summary>
        static WellViewWindowViewModel()
        {
            // A static constructor runs once before the type is first used, so the runtime is
            // ready before either constructor builds the display model.
            ImagingAPIRuntimeController.Instance.Init();
        }

        #endregion

        #region Ctor and Methods

        internal WellViewWindowViewModel(IDataset dataset, bool singleSite)
        {
            // Any exception is discarded. _dataset is assigned only after SetWell returns, so
            // after a failure it stays null and SetChannelToDisplay does nothing.
            try
            {
                _multiWellDisplayModel = new WellViewDisplayViewModel();
                _multiWellDisplayModel.SetWell(dataset, singleSite);
                _dataset = dataset;
            }
            catch (Exception)
            {
            }
        }

        internal WellViewWindowViewModel(IEnumerable<string> imagesPath, ISiteMap siteMap, IEnumerable<double> channels)
        {
            try
            {
                // Assigned before the display model is built, so it stays set even if building
                // fails.
                _channels = channels;
                _multiWellDisplayModel = new WellViewDisplayViewModel();
                // The site map supplies the grid as column count, then row count.
                _multiWellDisplayModel.SetWellImages(imagesPath.ToArray(), siteMap.GetColumnCount(), siteMap.GetRowCount(), channels.ToArray());
            }
            catch (Exception)
            {
            }
        }

        public void SetChannelToDisplay(IEnumerable<double> channelValue)
        {
            // The dataset path takes priority; with neither field set the call does nothing.
            if (_dataset != null)
            {
                ProcessDatasetChannels(channelValue);
            }
            else if (_channels != null)
            {
                ProcessArrayChannels(channelValue);
            }
        }

        private void ProcessArrayChannels(IEnumerable<double> channelValue)
        {
            // Channels are matched by position, so the i-th stored value controls display index i.
            // Example: stored 1.5, 2.0, 3.0 with a request of 2.0 shows only index 1; equality is
            // exact, so 2.0000001 matches nothing.
            for (int i = 0; i < _channels.Count(); i++)
            {
                double channel = _channels.ElementAt(i);

                if (channelValue.Any(it => it == channel))
                {
                    _multiWellDisplayModel.WellImageDisplay.SetChannelIsDisplayedByIndex(i, true);
                }
                else
                {
                    _multiWellDisplayModel.WellImageDisplay.SetChannelIsDisplayedByIndex(i, false);
                }
            }
        }


        private void ProcessDatasetChannels(IEnumerable<double> channelValue)
        {
            for (int i = 0; i < _dataset.Channels.Count; ++i)
            {
                var channel = _dataset.Channels[i];
                // Every channel whose Wavelength is not requested is hidden, so an empty request
                // hides all of them.
                if (channelValue.Any(it => it == channel.Wavelength))
                {
                    _multiWellDisplayModel.WellImageDisplay.SetChannelIsDisplayedByIndex(i, true);
                }
                else
                {
                    _multiWellDisplayModel.WellImageDisplay.SetChannelIsDisplayedByIndex(i, false);
                }
            }
        }

        public void Closing()
        {
            // Null-conditional, so a failed construction leaves nothing to close.
            _multiWellDisplayModel?.Close();
        }

        public WellViewDisplayViewModel MultiWellDatasetDisplayViewModel
        {
            get { return _multiWellDisplayModel; }
        }

        public void ShowSegmentation()
        {
            if (_multiWellDisplayModel != null)
            {
                _multiWellDisplayModel.ShowSegmentation();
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

            // Releases nothing; the display model is closed through Closing, which WellViewWindow
            // calls from its Closing event.
            _disposed = true;
        }

        #endregion
    }
}
