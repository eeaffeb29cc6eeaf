/*
 * Runs the application's startup and shutdown and keeps a single running instance. OnStartup reads
 * the command-line arguments, hands the first one to an already running instance over a named pipe
 * and exits if one exists, and otherwise shows the splash screen, initializes the application
 * controller and opens the main window at its saved position. A background thread in the running
 * instance waits on the same named pipe and opens each file name it receives on the UI thread.
 * ApplicationExit stops that thread by clearing a shared flag and sending an empty message, then
 * saves the window position.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;

using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.EnterpriseLoggingFramework;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxProGxPInterface;
using GALRARIX.Utilities;

using SoftMaxPro.ApplicationController;
using SoftMaxPro.ApplicationController.Licensing.Access;
using SoftMaxPro.Utilities;
using SoftMaxProApp;
using SoftMaxProApp.Licensing;
using SoftMaxProApp.Splashscreen;

namespace SoftMaxProApp
{
    #region Public Methods

    /// <summary>
    ///   Interaction logic for SoftMaxProApplication.xaml
    /// </summary>
    public partial class SoftMaxProApplication : ISingletonInstanceApplication, IDisposable
    {
        #region Fields

        /// <summary>
        /// Created in OnStartup; SaveWindowPosition reads it on exit, so exit code assumes startup
        /// got this far.
        /// </summary>
        private SoftMaxProWindow _softMaxProWindow;

        private Thread _getArgsFromOtherInstanceThread;
        /// <summary>
        /// Cached by GetApplicationGuid so the version-based GUID is built once.
        /// </summary>
        private Guid? _applicationGuid;

        private bool _disposed;

        private SplashScreenManager _spashscreenManager;

        #endregion // Fields

        #region Initialization

        /// <summary>
        /// The static constructor runs before the instance constructor, so the logger exists before
        /// the instance constructor logs its first message.
        /// </summary>
        static SoftMaxProApplication()
        {
            LoggerFactory.Logger = SoftwareLoggerFactory.GetEnterpriseLogger(SoftMaxPro.Constants.SMPConstants.GetSmpApplicationDataFolder()+"\\rollingtrace_ut.log");
            ErrorRegistrations.ErrorFileFolder = SoftMaxPro.Constants.SMPConstants.GetSmpApplicationDataFolder();
        }

        private string _fileNameFromOtherApplicationInstance = string.Empty;
        /// <summary>
        /// Keeps the pipe-listening loop alive; ApplicationExit clears it so the loop ends after
        /// its pending read returns.
        /// </summary>
        private bool _namedPipeServerIsRunning = true;

        public SoftMaxProApplication()
        {
            RemoteLogOn = false;
            LoggerFactory.Logger.Info("[SoftMaxPro] Starting application");

        }

        public static string FileToOpen { get; private set; }

        public bool RemoteLogOn { get; private set; }

        #endregion // Public Methods

        #region Private Methods

        #region Startup

        protected override void OnStartup(StartupEventArgs e)
        {
            Microsoft.Win32.SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
            // The first argument must be read before the single-instance check so it can be
            // forwarded to a running instance.
            GetFileToOpenFromFirstArgument(e.Args);

            // Only the first argument is checked for "/R", case-insensitively; that same argument
            // has already been stored as FileToOpen.
            if (e.Args.Length > 0 && e.Args[0].ToUpper(CultureInfo.CurrentCulture) == "/R")
                RemoteLogOn = true;

            // When another instance is running, this call exits the process and nothing below
            // runs.
            ExitIfInstanceAlreadyRunning();

            _spashscreenManager = new SplashScreenManager();
            _spashscreenManager.ShowSpashScreen();
            // Unlike "/R", this switch may appear at any position in the arguments.
            bool skipLicenseCheck = e.Args.Any(s => string.Equals(s.ToUpper(), "/SKIPLICENSECHECK"));
            base.OnStartup(e);

            _softMaxProWindow = new SoftMaxProWindow();
            ApplicationController.Instance.Initialize(this.Dispatcher, new LicensingCallBack(ShowErrorMessage), skipLicenseCheck);

            _softMaxProWindow.Initialize();
            this.LoadWindowPosition();
            _softMaxProWindow.Show();

            // If we are in gxp mode then turn off the controls currently bound to import and new before we allow drag/drop
            if (ApplicationController.DocumentController.GetGxpPlugin().HasGxPMenu)
            {
                _softMaxProWindow.newSectionRibbonGroup.AllowDrop = false;
                _softMaxProWindow.Ribbon.AllowDrop = false;
                _softMaxProWindow.documentContentSplitPane.AllowDrop = false;
                _softMaxProWindow.AllowDrop = false;
            }

            // Hands the window's print manager to the document controller so it can print to PDF
            // without going through the window.
            ApplicationController.DocumentController.PrintToPDF = _softMaxProWindow.mSMPPrintManager.DoAutoPrintOperation;
        }

        public void ShowProductSpecificSplashScreen()
        {
            _spashscreenManager.DisplayProductSpecificArt();
        }
        
        internal void CloseSplashScreen()
        {
            _spashscreenManager.Close();
        }

        private void SystemEvents_PowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            if (e.Mode == Microsoft.Win32.PowerModes.Suspend)
            {
                LoggerFactory.Logger.Info("Computer going to sleep.  Shutting down connection to instrument");
                ApplicationController.Instance.Suspend();
            }
        }

        public void StartThreadToReceiveArgumentsFromOtherApplicationInstance()
        {
            // Each pass builds a new pipe server and blocks until a client connects and sends
            // data. An empty message, as sent by ApplicationExit, is ignored; a non-empty one is
            // stored in a shared field and opened via OpenFile. Marked as a background thread so
            // it does not keep the process alive.
            _getArgsFromOtherInstanceThread = new Thread(() =>
            {
                while (_namedPipeServerIsRunning)
                {
                    var namedPipeServer = new NamedPipeServer(SoftMaxPro.Constants.SMPConstants.GetConstPipeName);
                    string receivedArg = namedPipeServer.WaitForConnectionAndReceiveData();
                    if (_namedPipeServerIsRunning && !string.IsNullOrEmpty(receivedArg))
                    {
                        _fileNameFromOtherApplicationInstance = receivedArg;
                        OpenFile();
                    }
                }
            }) {IsBackground = true};

            _getArgsFromOtherInstanceThread.Start();
        }

        public void GxPInitializationCompletion()
        {
            // Returns early when no GxP plugin is loaded, leaving subtitle, service endpoints and
            // data persistence unchanged.
            ISoftMaxProGxP l_gxpPlugin = GALRARIX.PluginManager.PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(GALRARIX.PluginManager.PluginManager.GxPPlugin);

            if (l_gxpPlugin == null) return;

            ApplicationSettingsHelper.ApplicationSubtitle = l_gxpPlugin.ApplicationSubTitle;

            // Started with "/R", the plugin is told to suppress its displays.
            if (RemoteLogOn)
                l_gxpPlugin.SuppressDisplays(true);

            if (l_gxpPlugin.HasGxPMenu)
            {
                // The endpoints and timing values are all copied from the plugin before the
                // datastore is reinitialized and GxP mode switched on.
                SoftMaxPro.ServicesImpl.DataServiceUri = l_gxpPlugin.GetPluginInformation.DataBaseUri;
                SoftMaxPro.ServicesImpl.WebServiceUri = l_gxpPlugin.GetPluginInformation.WebBaseUri;
                SoftMaxPro.ServicesImpl.ConnectionStateTime = l_gxpPlugin.GetPluginInformation.ConnectionStateTime;
                SoftMaxPro.ServicesImpl.DataTime = l_gxpPlugin.GetPluginInformation.DataTime;
                SoftMaxPro.ServicesImpl.GeneralTime = l_gxpPlugin.GetPluginInformation.GeneralTime;
                SoftMaxPro.ServicesImpl.PingTime = l_gxpPlugin.GetPluginInformation.PingTime;
                SoftMaxPro.ServicesImpl.ActivateDatabaseLogging = l_gxpPlugin.GetPluginInformation.ActivateDatabaseLogging;
                SoftMaxPro.Utilities.OpenSaveDialogHelper.DataPersistence.Database.ReInitializeDatastore();
                SoftMaxPro.Utilities.OpenSaveDialogHelper.DataPersistence.SetGxPMode(true);
            }
        }

        /// <summary>
        /// Passed to the application controller as the licensing callback, so it may be called from
        /// any thread. Off the UI thread it re-enters itself through the dispatcher and waits for
        /// that call to finish. With no main window it shows an unowned box; with an enabled main
        /// window it owns the box by the active window if there is one. If the main window exists
        /// but is disabled, nothing is shown.
        /// </summary>
        private void ShowErrorMessage(string caption, string message)
        {
            if (Dispatcher.CheckAccess() == false)
            {
                Dispatcher.BeginInvoke(new Action(() => ShowErrorMessage(caption, message))).Wait();
            }
            else if (Application.Current.MainWindow == null)
            {
                MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (Application.Current.MainWindow.IsEnabled)
            {
                Window ownerWindow = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive);

                if (ownerWindow != null)
                    MessageBox.Show(ownerWindow, message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                else
                    MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion Startup

        #region Single Instance Implementation

        private void ExitIfInstanceAlreadyRunning()
        {
            // A false result means another instance already holds the single-instance lock.
            if (SingleInstanceWpfApplication.ApplicationStart(this) == false)
            {
                // FileToOpen may be null when there were no arguments.
                SendArgumentsToExistingApplicationInstance(FileToOpen);
                Environment.Exit(0);
            }
        }
        private static void SendArgumentsToExistingApplicationInstance(string fileToOpen)
        {
            var namedPipeClient = new NamedPipeClient(SoftMaxPro.Constants.SMPConstants.GetConstPipeName);
            namedPipeClient.SendMessage(fileToOpen);
        }

        private static void GetFileToOpenFromFirstArgument(string[] args)
        {
            if (args != null && args.Length > 0)
            {
                FileToOpen = args[0];
            }
        }

        /// <summary>
        /// In GxP mode files received from another instance are ignored. Off the UI thread it
        /// queues itself to the dispatcher, so the shared file name is read when the queued call
        /// runs, not when it was queued.
        /// </summary>
        private void OpenFile()
        {
            // DS-3930 Workaround for issue where a second SMP instance is launched from a CDX Import on the first instance.
            if (ApplicationController.DocumentController.GetGxpPlugin().HasGxPMenu)
            {
                return;
            }

            if (Dispatcher.CheckAccess())
            {
                SoftMaxProWindow.OpenFile(_fileNameFromOtherApplicationInstance, false);
            }
            else
            {
                Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new Action(OpenFile));
            }
        }

        private void ApplicationExit(object sender, ExitEventArgs e)
        {
            ApplicationController.Instance.ShutDown();
            // The flag must be cleared before the wake-up message so the loop sees it and stops
            // instead of opening anything.
            _namedPipeServerIsRunning = false;
            SendArgumentsToExistingApplicationInstance(String.Empty); // to end the WaitForConnectionAndReceiveData that is still waiting
            // End the thread that is still waiting on the other instance of SMP be opened (started at startup)
            _getArgsFromOtherInstanceThread.Join(3000);

            // If the thread has not ended after the three-second join, only a warning is traced;
            // being a background thread it does not block process exit.
            if (_getArgsFromOtherInstanceThread.ThreadState == ThreadState.Running)
            {
                SoftMaxPro.Logger.SmpLogger.Trace(SoftMaxPro.Logger.TraceEventId.Warning, "[SoftMaxProApplication] NamedPipeServer thread", "");
            }
            SaveWindowPosition();

            SingleInstanceWpfApplication.ApplicationExit(this);
        }

        private void SaveWindowPosition()
        {
            // The "0" format rounds each value to a whole number, for example a Top of 100.6 is
            // stored as "101".
            SettingsUtility.AddOrUpdateAppSetting("SMPWindowTop", this._softMaxProWindow.Top.ToString("0"));
            SettingsUtility.AddOrUpdateAppSetting("SMPWindowLeft", this._softMaxProWindow.Left.ToString("0"));
            SettingsUtility.AddOrUpdateAppSetting("SMPWindowHeight", this._softMaxProWindow.Height.ToString("0"));
            SettingsUtility.AddOrUpdateAppSetting("SMPWindowWidth", this._softMaxProWindow.Width.ToString("0"));
            SettingsUtility.AddOrUpdateAppSetting("SMPWindowState", this._softMaxProWindow.WindowState.ToString());
        }

        private void LoadWindowPosition()
        {
            // Each value falls back to the window's current value when the setting is missing or
            // cannot be parsed.
            this._softMaxProWindow.Top = GetWindowValue("SMPWindowTop", this._softMaxProWindow.Top);
            this._softMaxProWindow.Left = GetWindowValue("SMPWindowLeft", this._softMaxProWindow.Left);
            this._softMaxProWindow.Height = GetWindowValue("SMPWindowHeight", this._softMaxProWindow.Height);
            this._softMaxProWindow.Width = GetWindowValue("SMPWindowWidth", this._softMaxProWindow.Width);
            this._softMaxProWindow.WindowState = GetWindowValue("SMPWindowState", this._softMaxProWindow.WindowState);
        }

        private WindowState GetWindowValue(string name, WindowState defaultValue)
        {
            WindowState value;

            // The default's text is passed as the setting's fallback, so a missing setting parses
            // back to the default, and unparsable text also returns the default.
            return Enum.TryParse<WindowState>(SettingsUtility.GetAppSetting(name, defaultValue.ToString()), out value)
                ? value
                : defaultValue;
        }

        private double GetWindowValue(string name, double defaultValue)
        {
            double value;

            // The fallback text uses the invariant culture, and a parse failure returns the
            // default unchanged.
            return double.TryParse(SettingsUtility.GetAppSetting(name, defaultValue.ToString(CultureInfo.InvariantCulture)), out value)
                ? value
                : defaultValue;
        }

        public Guid GetApplicationGuid()
        {
            if (!_applicationGuid.HasValue)
            {
                // make a "Guid" string with the version number
                var version = Assembly.GetExecutingAssembly().GetName().Version;
                var hexVersion = String.Format("{0:x2}{1:x2}{2:x4}{3:x4}",
                    version.Major, version.Minor, version.Build, version.Revision);
                var result = new Guid(String.Format("{{9cc67ec5-ef3c-44f0-9da1-{0}}}", hexVersion));
                _applicationGuid = result;
            }

            return _applicationGuid.Value;
        }

        public bool ShowMessageBoxOnAnotherInstanceOpen
        {
            // True only when no file argument was given, so when started with a file path this
            // returns false.
            get { return String.IsNullOrEmpty(FileToOpen); }
        }

       #endregion // Single Instance Implementation

        #region Implement IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
            }

            _disposed = true;
        }
        #endregion // Implement IDisposable

        #endregion // Private Methods
    }
    #endregion // Public Methods
}
