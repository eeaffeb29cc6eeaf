using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;

using GALRARIX.CommonComponents.PlateUtility;

using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

using Pellalin.Analysis.Logic;

namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// The View model responsible for starting the Well Viewer process 
    /// (keeping 1 instance): e.g. passing the correct well datasets to the viewer; 
    /// making sure we can call viewer and closing it when needed.
    /// Note: MultiWell - Also this instance is only used to open viewers from a plate!
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class MultiWellAppControlViewModel : ParameterSuite, IWellZoomWindowViewModel
    {
        #region Constants

        private const string _BringWellZoomViewerToFrontId = "BringWellZoomViewerToFrontId";
        private const string _CloseWellZoomViewerId = "CloseWellZoomViewerId";
        private const string _IsAppControlReadyId = "IsAppControlReadyId";

        #endregion

        #region Private Properties

        private readonly ClientMessageChannel _wellZoomViewerMessageChannel;

        private bool _isClosing = false;                //!< A value indicating whether we are in the process of closing.
        private string _viewerConfiguration = null;     //!< The viewer configuration stored when the job exits.

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the bring Well Zoom Viewer to front command.
        /// </summary>
        public CommandParameter BringWellZoomViewerToFront { get; private set; }

        /// <summary>
        /// Gets the close Well Zoom Viewer command.
        /// </summary>
        public CommandParameter CloseWellZoomViewer { get; private set; }

        /// <summary>
        /// Gets the is app control ready value.
        /// </summary>
        public ValueParameter<bool> IsAppControlReady { get; private set; }

        #endregion

        #region Setup

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiWellAppControlViewModel"/> class.
        /// </summary>
        internal MultiWellAppControlViewModel()
        {
            BringWellZoomViewerToFront = CommandParameter.Create(
                this,
                _BringWellZoomViewerToFrontId,
                UserStrings.WellViewer_BringToFront_DisplayName,
                UserStrings.WellViewer_BringToFront_Description,
                o => _wellZoomViewerMessageChannel.SendActivateViewer());

            CloseWellZoomViewer = CommandParameter.Create(
                this,
                _CloseWellZoomViewerId,
                UserStrings.WellViewer_Close_DisplayName,
                UserStrings.WellViewer_Close_Description,
                o => Close());

            IsAppControlReady = ValueParameter<bool>.Create(
                this,
                _IsAppControlReadyId,
                string.Empty,
                string.Empty,
                false);

            _wellZoomViewerMessageChannel = new ClientMessageChannel();
            // The handler is subscribed before listening starts, so a close message that arrives
            // early is not lost.
            _wellZoomViewerMessageChannel.ViewerHasClosed += _HandleClose;
            _wellZoomViewerMessageChannel.StartListening();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// <para>
        /// Forces the launching of the WZ on another thread, starting the viewer process, and
        /// registering the hosting service between the two processes.
        /// </para>
        /// <para>
        /// It will then sit in the background and perform the launching after we have set the
        /// viewers' data in increments, typically to circumvent the one second minimal Generation
        /// time of a Job in NX (transfer time is ignored by the generation).
        /// </para>
        /// </summary>
        /// <returns>A value indicating whether the process could be prelaunched.</returns>
        public static bool PrelaunchProcess()
        {
            string path;
            try
            {
                // A path that cannot be found, or is found more than once, gives false. Other
                // exceptions are rethrown.
                if (!ProcessStartupSequencer.TryGetProcessFullPath(out path))
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                if (e is PellalinNXViewModelsFailureException)
                {
                    return false;
                }

                throw;
            }

            var messageChannel = new ClientMessageChannel();

            // This uses a new channel instead of an instance's channel, so only the server process
            // is started here.
            messageChannel.StartServerProcess(path);
            return true;
        }

        #endregion

        #region IWellZoomViewModel Members

        /// <summary>
        /// <para>
        /// Close the window and processes involved.
        /// </para>
        /// <para>
        /// Note: As Close is different from "Closed" (in the sense it only starts the closing
        /// process) we have a private method that then acts upon the Viewer Closed event (see:
        /// _HandleClose) 'ControllerClosing' also sent (after) 'ControllerClosed', both from inside
        /// message handling for 'ViewerClosed'.
        /// </para>
        /// </summary>
        public void Close()
        {
            // Close is entered again from _HandleClose after a viewer-closed message, and this
            // guard makes that second call do nothing.
            if (_isClosing)
            {
                return;
            }
            _isClosing = true;

            // Close the viewer if we have any (note: user may decide to inspect many wells ad nauseum)
            var configuration = _wellZoomViewerMessageChannel.GetViewerConfiguration();
            _wellZoomViewerMessageChannel.SendCloseViewer();

            // Take the last viewer configuration (if any)
            if (String.IsNullOrEmpty(_viewerConfiguration))
            {
                // A configuration already received with the viewer-closed message takes priority
                // over the one queried just now.
                _viewerConfiguration = configuration;
            }

            // Make sure we do not forward messages any more
            _wellZoomViewerMessageChannel.StopListening();

            // Now send overall closing message (after all that)
            ControllerClosingParameters cParams = new ControllerClosingParameters(this, false);
            GlobalEvents.PublishUI<ControllerClosing, ControllerClosingParameters>(cParams);
        }

        /// <summary>
        /// Gets the viewer serialized configuration.
        /// </summary>
        /// <returns>The configuration as a string.</returns>
        public string GetConfigurationString()
        {
            // Once the viewer has closed, the stored configuration is returned instead of querying
            // a viewer that is gone.
            return _viewerConfiguration ?? _wellZoomViewerMessageChannel.GetViewerConfiguration();
        }

        /// <summary>
        /// Sets the well data and opens the viewer with the specified configuration.
        /// </summary>
        /// <param name="configuration">The configuration to be applied.</param>
        /// <param name="datasetPath">The path to the well datasets.</param>
        /// <param name="wellPositions">Gets a sequence of specific well positions hosted by this plate viewer.</param>
        /// <param name="xSiteCount">The number of horizontal sites per well.</param>
        /// <param name="ySiteCount">The number of vertical sites per well.</param>
        public void SetWellData(
            string configuration,
            string datasetPath,
            IEnumerable<RowColumnBase> wellPositions,
            int xSiteCount,
            int ySiteCount)
        {
            if (wellPositions == null)
            {
                throw new ArgumentNullException("wellPositions");
            }

            var wellNames = wellPositions.Select(w => Pellalin.Analysis.Logic.WellHelper.WellNameFromIndex(w.RowIndex, w.ColumnIndex)).ToList();
            // Each well name gets a ".dataset" file name, for example "A1" becomes "A1.dataset".
            var wellFileNames = wellNames.Select(w => Path.ChangeExtension(w, ".dataset"));

            var sequencer = new ProcessStartupSequencer(
                _wellZoomViewerMessageChannel,
                IsAppControlReady,
                configuration,
                datasetPath,
                wellFileNames,
                xSiteCount,
                ySiteCount,
                wellNames);
            sequencer.Start();
        }

        /// <summary>
        /// Sets the well data and opens the viewer with the specified configuration.
        /// </summary>
        /// <param name="configuration">The configuration to be applied.</param>
        /// <param name="wells">The collection of wells to display.</param>
        /// <param name="wellNames">The well names.</param>
        public void SetWellData(
            string configuration,
            IList<WellDataset> wells,
            IEnumerable<string> wellNames)
        {
            if (wells == null)
            {
                throw new ArgumentNullException("wells");
            }

            if (wells.Count == 0)
            {
                // Empty input is rejected because the directory and site counts are taken from the
                // first well.
                throw new PellalinNXViewModelsFailureException("No wells to display");
            }

            // All wells are assumed to share the first well's directory and site counts.
            var firstWell = wells.First();
            var wellFileNames = wells.Select(w => w.FileName).ToList();
            var sequencer = new ProcessStartupSequencer(
                _wellZoomViewerMessageChannel,
                IsAppControlReady,
                configuration,
                wells[0].DataDirectory,
                wellFileNames,
                firstWell.XSiteCount,
                firstWell.YSiteCount,
                wellNames);
            sequencer.Start();
        }

        #endregion

        #region ProcessStartupSequencer Class

        /// <summary>
        /// Responsible for the sequencing of the starting processes.
        /// </summary>
        private class ProcessStartupSequencer
        {
            #region Constants

            private const int _WellViewerControlWindowTimeoutSeconds = 6;

            #endregion

            #region Private Properties

            /// <summary>
            /// This is static, so the path is cached for the whole process once it has been found.
            /// A failed lookup is not cached.
            /// </summary>
            private static string s_viewerPath;
            private readonly string _configuration;
            private readonly IEnumerable<string> _wellFileNames;
            private readonly int _xSiteCount;
            private readonly int _ySiteCount;
            private readonly IEnumerable<string> _wellNames;
            private readonly string _datasetDirectory;
            private readonly ClientMessageChannel _wellZoomChannel;
            private readonly ValueParameter<bool> _isAppControlReady;

            #endregion

            #region Private Methods

            /// <summary>
            /// Waits for the local view control dialog to be ready.
            /// </summary>
            private void _WaitForTheLocalViewerControlDialogToBeReady()
            {
                // This is the deadline, not the start time: the loop polls every 50 ms for up to 6
                // seconds.
                var waitStart = DateTime.Now.AddSeconds(_WellViewerControlWindowTimeoutSeconds);
                while (DateTime.Now < waitStart)
                {
                    if (_isAppControlReady.GetValue())
                    {
                        return;
                    }
                    Thread.Sleep(50);
                }

                // If the control window never reports ready, this error is shown to the user in a
                // message box.
                throw new PellalinNXViewModelsFailureException(UserStrings.WellViewer_Error_ControlWindowTimeout);
            }

            /// <summary>
            /// Starts the viewer process.
            /// </summary>
            private void _StartProcess()
            {
                string path;
                string searchPath;

                if (!_TryGetProcessFullPath(out path, out searchPath))
                {
                    throw new PellalinNXViewModelsFailureException(
                        string.Format(
                            CultureInfo.CurrentCulture,
                            UserStrings.WellViewer_Error_NotFound,
                            searchPath));
                }

                _wellZoomChannel.StartServerProcess(path);
            }

            /// <summary>
            /// Tries to get the process full path.
            /// </summary>
            /// <param name="path">The path to the process.</param>
            /// <returns>The value indicating whether it could safely get the process full path.</returns>
            internal static bool TryGetProcessFullPath(out string path)
            {
                string searchPath;
                return _TryGetProcessFullPath(out path, out searchPath);
            }

            /// <summary>
            /// Tries to get the process full path.
            /// </summary>
            /// <param name="path">The path to the process.</param>
            /// <param name="searchPath">The path where we search for the Viewer executable.</param>
            /// <returns>The value indicating whether it could safely get the process full path.</returns>
            private static bool _TryGetProcessFullPath(out string path, out string searchPath)
            {
                searchPath = string.Empty;
                path = string.Empty;

                // Optimization - can look it up only once
                if (s_viewerPath != null)
                {
                    path = s_viewerPath;
                    return true;
                }

                // The search starts from this assembly's own folder, not from the host
                // application's folder.
                searchPath = Path.GetDirectoryName(
                    Assembly.GetAssembly(typeof(ProcessStartupSequencer)).Location);
                if (searchPath == null)
                {
                    throw new PellalinNXViewModelsFailureException(UserStrings.WellViewer_Error_PathNotFound);
                }

                // Get files from any sub-directory (as the calling process may be hosted by different applications)
                var foundPaths = Directory.GetFiles(searchPath, "SoftMaxPro.MiniMax.WellViewer.exe", SearchOption.AllDirectories).ToArray();
                // Returning false here means the lookup can be tried again on the next call.
                if (foundPaths.Count() == 0)
                {
                    // no worries, will try again later
                    return false;
                }

                // Finding more than one copy is an error because the code cannot tell which one to
                // start.
                if (foundPaths.Count() > 1)
                {
                    throw new PellalinNXViewModelsFailureException(
                        string.Format(
                            CultureInfo.CurrentCulture,
                            UserStrings.WellViewer_Error_MoreThenOneFound,
                            searchPath));
                }

                s_viewerPath = foundPaths[0];
                path = s_viewerPath;

                return true;
            }

            /// <summary>
            /// Waits for viewer application ready message.
            /// 
            /// Note: This is sent by the viewer as it is ready to handle inter application messages.
            /// </summary>
            private void _WaitForViewerApplicationReadyMessage()
            {
                if (!_wellZoomChannel.WaitForServerReady())
                {
                    throw new PellalinNXViewModelsFailureException(UserStrings.WellViewer_Error_Timeout);
                }
            }

            /// <summary>
            /// Opens the well viewer.
            /// </summary>
            /// <remarks>Note: Must happen right after the server is started (do not attempt to load all the datasets yet).</remarks>
            private void _OpenWellViewer()
            {
                var serializer = new PlateDataSerializer(
                    _configuration,
                    _datasetDirectory,
                    _wellFileNames,
                    _xSiteCount,
                    _ySiteCount,
                    _wellNames);
                _wellZoomChannel.OpenViewer(serializer.SerializedData);
            }

            /// <summary>
            /// Restores the cursor.
            /// </summary>
            private void _RestoreCursor()
            {
                BelleRo.Utilities.BaseTypes.AppContext.BeginInvoke(new System.Action(
                   () => Mouse.OverrideCursor = null));
            }

            /// <summary>
            /// The startup sequence.
            /// 
            /// - Wait for target to be ready
            /// 
            /// - Start process
            /// 
            /// - Wait for Well Viewer application process to send 'ready' message (for channel to open)
            /// 
            /// - Send data (send datasets and config info - server will unserialize off UI thread)
            /// 
            /// - Display viewer (when user input available i.e. not busy parsing serialized data,
            ///   will display to user)
            /// </summary>
            private void _StartupSequence()
            {
                // Only failures of this exception type become a message box. Any other exception
                // faults the task and goes to _HandleAnyUnhandledExceptions.
                var errorMessage = string.Empty;
                try
                {
                    // The order matters: the channel needs the control window ready, the process
                    // started and the ready message received before data is sent.
                    _WaitForTheLocalViewerControlDialogToBeReady();
                    _StartProcess();
                    _WaitForViewerApplicationReadyMessage();
                    _OpenWellViewer();
                }
                catch (PellalinNXViewModelsFailureException ex)
                {
                    errorMessage = ex.Message;
                }
                finally
                {
                    // Restore the mouse cursor
                    _RestoreCursor();
                    if (!String.IsNullOrWhiteSpace(errorMessage))
                    {
                        // display error message to user
                        BelleRo.Utilities.BaseTypes.AppContext.BeginInvoke(new Action<string>(
                           (string message) => MessageBox.Show(
                               message,
                               UserStrings.WellViewerName,
                               MessageBoxButton.OK,
                               MessageBoxImage.Hand)), errorMessage);
                    }
                }
            }

            /// <summary>
            /// Handles the unhandled exceptions.
            /// </summary>
            /// <param name="task">The startup sequence task.</param>
            private void _HandleAnyUnhandledExceptions(System.Threading.Tasks.Task task)
            {
                // The exception is rethrown on the UI context so it comes up there, not as an
                // unobserved task exception.
                BelleRo.Utilities.BaseTypes.AppContext.BeginInvoke(new Action<Exception>(
                   (Exception ex) => { throw new PellalinNXViewModelsFailureException("An error occurred while trying to open the Well Viewer", ex); }),
                   task.Exception);
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// Starts the startup sequence.
            /// </summary>
            public void Start()
            {
                // This runs on the calling UI thread. The override is cleared later through
                // _RestoreCursor.
                Mouse.OverrideCursor = Cursors.Wait;

                // This may take some time due to serializing Analysis data, so take it off the
                // calling thread
                System.Threading.Tasks.Task.Factory.StartNew(_StartupSequence, System.Threading.Tasks.TaskCreationOptions.LongRunning).
                    // However, note, it does not display an error in case we have an unhandled exception, so we need this handler
                    ContinueWith(_HandleAnyUnhandledExceptions, System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);
            }

            #endregion

            public ProcessStartupSequencer(
                ClientMessageChannel wellZoomChannel,
                ValueParameter<bool> isAddControlReady,
                string configuration,
                string datasetDirectory,
                IEnumerable<string> wellFileNames,
                int xSiteCount,
                int ySizeCount,
                IEnumerable<string> wellNames = null)
            {
                // Only the directory is checked here. A null configuration becomes an empty
                // string.
                if (datasetDirectory == null)
                {
                    throw new ArgumentNullException("datasetDirectory");
                }

                _wellZoomChannel = wellZoomChannel;
                _isAppControlReady = isAddControlReady;
                _configuration = configuration ?? string.Empty;
                _datasetDirectory = datasetDirectory;
                _wellFileNames = wellFileNames;
                _xSiteCount = xSiteCount;
                _ySiteCount = ySizeCount;
                _wellNames = wellNames;
            }

        }

        #endregion

        #region Event Handlers

        private void _HandleClose(object sender, ViewerClosedEventArgs e)
        {
            // ViewerClosed event contains a configuration string which
            // defines the viewer state on closure.
            if (!String.IsNullOrWhiteSpace(e.Configuration))
            {
                _viewerConfiguration = e.Configuration;
            }

            Close();
        }

        #endregion
    }
}
