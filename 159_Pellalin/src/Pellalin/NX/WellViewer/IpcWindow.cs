/*
 * Runs a hidden window that serves IWellViewer requests arriving through a ServerMessageChannel.
 * OnSourceInitialized creates and starts the channel, and Loaded then reports that the viewer is
 * ready. OpenViewer posts the received data to the dispatcher, which turns it into one WellDataset
 * per well and opens a single modal WellZoomWindow for the valid ones. _activeViewer is shared
 * with RequestActivate, RequestClose and GetConfiguration, each of which marshals its work onto
 * the dispatcher thread. Whenever a viewer or this window closes, SendViewerClosed sends back the
 * viewer's configuration string.
 */
namespace Pellalin.NX.WellViewer
{
    using Pellalin.Analysis.Logic;
    using Pellalin.NX.ViewModels;
    using BelleRo.Controls;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Windows;
    using System.Windows.Interop;

    /// <summary>
    /// Hidden window that receives viewer requests over the IPC channel.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    internal class IpcWindow : Window, IWellViewer
    {
        #region Constructors

        public IpcWindow()
        {
            // _HandleLoaded uses the channel created in OnSourceInitialized, and WPF raises
            // SourceInitialized before Loaded.
            Loaded += _HandleLoaded;
        }

        #endregion Constructors

        #region Methods

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // Get the window handle for the source
            _hwndSource = PresentationSource.FromVisual(this) as HwndSource;

            // Without an HwndSource there is no native handle to reparent, so startup fails here
            // instead of showing a visible window.
            if (_hwndSource == null)
            {
                throw new ArgumentException("IpcWindow does not have valid window handle.");
            }

            // Make this a message-only window so that it never shows up.
            var handle = _hwndSource.Handle;
            NativeMethods.SetParent(handle, new IntPtr(-3));

            // The channel receives this window as its IWellViewer, so incoming requests call the
            // public methods below, which may run off the dispatcher thread.
            _serverMessageChannel = new ServerMessageChannel(this);
            _serverMessageChannel.StartListening();

            // Keep this window hidden.
            Visibility = Visibility.Hidden;
        }

        private void _HandleLoaded(object sender, RoutedEventArgs e)
        {
            // Notify the viewer subscriber that it's OK to send it data.
            _serverMessageChannel.SendViewerReady();
        }

        protected override void OnClosed(EventArgs e)
        {
            // This method is not guaranteed to run on the main thread, so do all of the
            // processing directly on the calling thread.
            if (_serverMessageChannel != null)
            {
                // Listening stops before the closed message goes out, so no new request arrives
                // during teardown. The message carries the active viewer's configuration, or an
                // empty string if no viewer is open.
                _serverMessageChannel.StopListening();
                _serverMessageChannel.SendViewerClosed(_GetViewerConfigurationString(_activeViewer));
                // Clearing the field makes the later checks in NotifyViewerReady and
                // _CreateViewerWindow skip, so the closed message is not sent a second time.
                _serverMessageChannel = null;
            }

            base.OnClosed(e);
        }

        /// <summary>
        /// Runs on the dispatcher thread because OpenViewer posts it there.
        /// </summary>
        private void _DecodeDataAndOpenViewer(string receivedData)
        {
            // First need to recreate all of the data objects being sent across the IPC channel.
            var data = new PlateDataSerializer(receivedData);
            var configuration = data.Configuration;

            var datasetDirectory = data.DatasetDirectory;
            var fileNames = data.WellFileNames;
            var colValuePairs = data.WellNames;

            var xSites = data.XSiteCount;
            var ySites = data.YSiteCount;

            // Create 1 wellset per well
            var wells = new List<WellDataset>();
            var goodNames = new List<string>();
            var badNames = new List<string>();
            // Zip pairs file names with well names by position and stops at the shorter list. For
            // example, three files and two names give only two wells.
            foreach (var item in fileNames.Zip(colValuePairs, Tuple.Create))
            {
                var fileName = item.Item1;
                var wellname = item.Item2;
                // A well is kept only when its dataset is created and every dimension count is
                // above zero. A file with zero time steps, for instance, lands in badNames.
                var wellDataset = _CreateWellDataset(datasetDirectory, fileName, xSites, ySites);

                // Make sure that the file is there and valid
                if (wellDataset != null &&
                    wellDataset.NumberOfPlanesInDataset > 0 &&
                    wellDataset.NumberOfChannelSteps > 0 &&
                    wellDataset.NumberOfTimeSteps > 0 &&
                    wellDataset.NumberOfZSteps > 0 &&
                    wellDataset.NumberOfStageSteps > 0)
                {
                    wells.Add(wellDataset);
                    goodNames.Add(wellname);
                }
                else
                {
                    badNames.Add(wellname);
                }
            }

            if (badNames.Count > 0)
            {
                // The message box blocks this thread before any viewer opens.
                _DisplayBadWellsErrorMessage(badNames);
            }

            // Open one viewer for all of the valid wells.
            if (wells.Count > 0)
            {
                var openViewerMethod = new Action<string, IList<WellDataset>, IEnumerable<string>>(_CreateViewerWindow);
                // Posting the viewer queues it behind the current call, so this method returns
                // before ShowDialog blocks.
                Dispatcher.BeginInvoke(
                    openViewerMethod,
                    new object[] { configuration, wells, goodNames });
            }
            else
            {
                // When no well is valid, no viewer opens, and the other side is told at once with
                // a null configuration.
                _serverMessageChannel.SendViewerClosed(null);
            }
        }

        /// <summary>
        /// Returns null on an ArgumentException or IOException, so the caller counts the well as
        /// bad. Any other exception propagates.
        /// </summary>
        private static WellDataset _CreateWellDataset(
            string datasetPath,
            string fileName,
            int xSiteCount,
            int ySiteCount)
        {
            var filePath = Path.Combine(datasetPath, fileName);

            try
            {
                return WellDataset.Create(datasetPath, datasetPath, fileName, filePath, xSiteCount, ySiteCount);
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }
        }

        private void _DisplayBadWellsErrorMessage(IEnumerable<string> badWellNames)
        {
            // For example, the bad names "A1" and "B2" become "A1, B2" inside the
            // Information_BadWells format.
            var badWells = string.Join(", ", badWellNames);
            var message = string.Format(CultureInfo.CurrentUICulture, UserStrings.Information_BadWells, badWells);
            MessageBox.Show(
                message,
                UserStrings.Information_Title,
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
        }

        private void _CreateViewerWindow(string configuration, IList<WellDataset> wells, IEnumerable<string> wellNames)
        {
            var viewerController = new WellZoomViewerController(string.Empty);
            viewerController.MultiWellDatasetViewModel.SetWellData(configuration, wells, wellNames);

            _activeViewer = new WellZoomWindow { DataContext = viewerController };
            // ShowDialog runs a nested dispatcher loop, so requests posted by RequestActivate,
            // RequestClose and GetConfiguration are still handled while the viewer is open.
            _activeViewer.ShowDialog();

            // Get a copy and then null it out so wiring out the call to send closed doesn't null
            var temp = _activeViewer;

            // Null out the member the remote object methods reference before sending out the message.
            _activeViewer = null;

            // The channel is null if OnClosed already ran, and OnClosed has then already sent the
            // closed message.
            if (_serverMessageChannel != null)
            {
                _serverMessageChannel.SendViewerClosed(_GetViewerConfigurationString(temp));
            }
        }

        /// <summary>
        /// Returns an empty string for a null viewer or for one whose DataContext is not a
        /// WellZoomViewerController. Reading DataContext requires the dispatcher thread, which is
        /// why GetConfiguration calls this through Dispatcher.Invoke.
        /// </summary>
        private string _GetViewerConfigurationString(Window viewer)
        {
            if (viewer == null)
            {
                return string.Empty;
            }

            var viewerController = viewer.DataContext as WellZoomViewerController;
            if (viewerController != null)
            {
                return viewerController.MultiWellDatasetViewModel.GetConfigurationString();
            }

            return string.Empty;
        }

        #endregion Methods

        #region Implementing IWellViewer

        public void NotifyViewerReady()
        {
            if (_serverMessageChannel != null)
            {
                _serverMessageChannel.SendViewerReady();
            }
        }

        /// <summary>
        /// Returns immediately; the decoding and the viewer run later on the dispatcher thread.
        /// </summary>
        public void OpenViewer(string data)
        {
            var method = new Action<string>(_DecodeDataAndOpenViewer);
            Dispatcher.BeginInvoke(method, data);
        }

        public void RequestActivate()
        {
            // Copying the field to a local means a viewer cleared concurrently by
            // _CreateViewerWindow cannot turn into a null reference after the check.
            var window = _activeViewer;
            if (window != null)
            {
                Action<Window> method =
                    w =>
                    {
                        // Call the static helper here so we pick up the native hackery to move a window to the top.
                        if (w.WindowState == WindowState.Minimized)
                        {
                            w.WindowState = WindowState.Normal;
                        }
                        WindowUtilities.ForceWindowToFront(w);
                    };

                Dispatcher.BeginInvoke(method, window);
            }
        }

        public void RequestClose()
        {
            var window = _activeViewer;
            if (window != null)
            {
                // Setting DialogResult on a window shown with ShowDialog closes it.
                // _CreateViewerWindow then resumes and sends the closed message.
                Action method = () => window.DialogResult = true;
                Dispatcher.BeginInvoke(method);
            }
        }

        public string GetConfiguration()
        {
            var window = _activeViewer;
            if (window == null)
            {
                return string.Empty;
            }

            // Invoke blocks the calling thread until the dispatcher thread has read the
            // configuration.
            return (string)Dispatcher.Invoke(new Func<Window, string>(_GetViewerConfigurationString), window);
        }

        public void RequestShutdown()
        {
            // Exit code 0. OnClosed of this window then stops the channel during shutdown.
            Action method = () => Application.Current.Shutdown(0);
            Dispatcher.BeginInvoke(method);
        }
        #endregion Implementing IWellViewer

        #region Fields

        private HwndSource _hwndSource;
        private ServerMessageChannel _serverMessageChannel;
        /// <summary>
        /// Set and cleared only on the dispatcher thread in _CreateViewerWindow, but read from the
        /// request methods on whatever thread calls them.
        /// </summary>
        private Window _activeViewer;

        #endregion Fields
    }
}
