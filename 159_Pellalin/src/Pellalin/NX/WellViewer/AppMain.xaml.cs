using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using BelleRo.StatusOutput;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;

namespace Pellalin.NX.WellViewer
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable",
        Justification = "No need to Dispose. Only created once. Out-of-scope on shutdown.")]
    internal partial class AppMain : Application
    {
        // Log name excludes ".log", since there's suffix added each time log file name is updated, and we don't want to repeat it on every update.
        private const string _BaseLogName = "MiniMaxWellZoomViewer"; 

        private IpcWindow _ipcWindow;

        private TrayIconComponent _trayIcon;

        public AppMain()
        {
            _trayIcon = new TrayIconComponent();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // Call base method
            base.OnStartup(e);

            // Install custom WPF handler.
            DispatcherUnhandledException += MainEntryPoint.HandleDispatcherUnhandledExceptionWithoutWpf;

            // Get the Application Data folder from command line.
            var applicationDataFolder = string.Empty;
            for (int i = 0; i < e.Args.Length; ++i)
            {
                // The flag is matched case-insensitively, and a flag given as the last argument
                // with no value after it is ignored. If the flag appears more than once, the last
                // value wins; if it is absent, the folder stays empty.
                if (e.Args[i].ToUpperInvariant() == "-APPLICATIONDATAFOLDER" && i + 1 < e.Args.Length) { applicationDataFolder = e.Args[i + 1]; }
            }

            // Initialize SmmDirectoryFinder with the Application Data folder.
            SmmDirectoryFinder.InitializeWithApplicationDataFolder(applicationDataFolder);

            // Initialize logging.
            _InitializeLogging();

            // Open window to receive commands from MiniMax.
            _ipcWindow = new IpcWindow();
            _ipcWindow.Show();
        }

        /// <summary>
        /// Gets the MiniMax Common directory from SmmDirectoryFinder and initializes StatusOutputManager.
        /// </summary>
        private static void _InitializeLogging()
        {
            // Initialize paths from common folders.
            try
            {
                // The log directory depends on SmmDirectoryFinder, so this must run after it is
                // initialized in OnStartup.
                string commonLogFolder = SmmDirectoryFinder.Get().MiniMaxDirectory;
                string configFilePath = Path.Combine(commonLogFolder, _BaseLogName + ".Config");
                ErrorRegistrations.ErrorFileFolder = commonLogFolder;

                // Initialize logging path and watcher on config file.
                string logFolderName = Path.Combine(commonLogFolder, "Log");
                string logFilePath = Path.Combine(logFolderName, _BaseLogName + ".log");
                // The size limit is set before ConfigureAndWatch and ChangeLogFile so the first
                // log file already uses it.
                StatusOutputManager.SetFileMaximumSize(10240); // Normal program sets this when it reads the config file. We know what we want to read, so we're doing it here because this program doesn't have a config file.
                StatusOutputManager.ConfigureAndWatch(configFilePath, null);
                // The callback is left empty, so nothing further happens once the log file
                // changes.
                StatusOutputManager.ChangeLogFile(logFilePath, param0 => { });
            }
            catch (StatusOutputSubsystemFailureException exStatusOutput)
            {
                // Only StatusOutput failures are caught here, so startup continues without file
                // logging; any other exception propagates to the caller.
                LoggerFactory.Logger.Debug("Failure initializing paths", exStatusOutput);
            }
        }

        /// <summary>
        /// The IPC window is closed before the tray icon is disposed, and the field is nulled so a
        /// repeated exit does not dispose it twice.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            // Close IPC window.
            if (_ipcWindow != null) { _ipcWindow.Close(); }

            // dispose of tray icon
            if (_trayIcon != null)
            {
                _trayIcon.Dispose();
                _trayIcon = null;
            }

            // Call base method
            base.OnExit(e);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "rawArgs")]
        public void HandleExternalCommandLineArgs(System.Collections.Generic.IList<string> rawArgs)
        {
            // The arguments are ignored; every external launch only re-signals readiness to the
            // host. This assumes OnStartup has already created the IPC window.
            _ipcWindow.NotifyViewerReady();
        }
    }
}
