/*
 * Acts as the host-side end of a two-way service link with a separate well viewer process. It
 * starts the viewer executable, listens under a local service name for callbacks from the viewer,
 * and sends requests to it through a proxy client bound to the remote service name.
 * WaitForServerReady returns true only after the viewer has called WellViewerReady on the
 * listener, so listening has to be active before that callback arrives. That callback also
 * attaches an Exited handler to the viewer process, so both an orderly exit message and a process
 * exit reach ViewerHasClosed through WellViewerExiting.
 */
using System;
using System.Linq;
using BelleRo.NX.Logic;
using BelleRo.Utilities.BaseTypes;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.ServiceModel;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData;

namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// Single instance mode lets the listener dispatch every callback to this one object, which
    /// StartListening passes in, so state written by callbacks, such as the ready flag, is seen by
    /// this object's own methods.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    internal class ClientMessageChannel : IWellViewerClient
    {
        /// <summary>
        /// Raised when the viewer reports it closed or its process exits; handlers are queued
        /// through AppContext.BeginInvoke rather than run on the calling thread.
        /// </summary>
        public event EventHandler<ViewerClosedEventArgs> ViewerHasClosed;

        #region Consts

        /// <summary>
        /// Local name for incoming callbacks; the remote name below addresses the viewer's service
        /// for outgoing requests.
        /// </summary>
        private const string _LocalListenerName = "WellViewerClient";
        private const string _RemoteServiceName = "WellViewerServer";
        /// <summary>
        /// Used when the ExternalWellViewerStartupTimeoutSeconds setting is absent or not an
        /// integer.
        /// </summary>
        private const int _DefaultWellViewerServerReadyTimeoutSeconds = 40; // This a grossly inflated value

        #endregion

        #region Locks

        /// <summary>
        /// Guards _process and keeps process start, monitor attach and monitor detach from
        /// interleaving.
        /// </summary>
        private readonly object _processLock = new object();

        #endregion

        #region Fields

        private readonly ServiceClient<IWellViewer> _client;
        private readonly int _wellViewerStartupTimeoutSeconds;
        /// <summary>
        /// Process whose Exited event is being watched; null while no monitor is attached.
        /// </summary>
        private Process _process;
        /// <summary>
        /// Written by the WellViewerReady callback and polled by WaitForServerReady; nothing in
        /// this class sets it back to false.
        /// </summary>
        private bool _serverReady;
        private ServiceListener<IWellViewerClient> _listener;

        #endregion

        #region Constructor

        public ClientMessageChannel()
        {
            _client = new ServiceClient<IWellViewer>(_RemoteServiceName);
            // TryParse fails on a missing (null) or non-numeric setting and leaves the default in
            // place. A parsed value of 0 or less makes WaitForServerReady return false at once,
            // because the deadline is already reached before the first check.
            if (!Int32.TryParse(System.Configuration.ConfigurationManager.AppSettings["ExternalWellViewerStartupTimeoutSeconds"], out _wellViewerStartupTimeoutSeconds))
            {
                _wellViewerStartupTimeoutSeconds = _DefaultWellViewerServerReadyTimeoutSeconds;
            }
        }
        #endregion
        #region Methods

        #region IClientMessageRouter Methods

        /// <summary>
        /// Starts the WellViewer server process.
        /// <para>
        /// The app data folder is passed on the command line in this format:
        /// </para>
        /// <code>
        ///     &lt;programName&gt; -ApplicationDataFolder "&lt;appDataPath&gt;"
        /// </code>
        /// </summary>
        public void StartServerProcess(string programName)
        {
            // The quotes keep a folder path that contains spaces together as one argument.
            string arguments = "-ApplicationDataFolder \"" + SmmDirectoryFinder.Get().MiniMaxDirectory+"\"";

            _StartProcess(programName, arguments);
        }

        public bool WaitForServerReady()
        {
            // Polls every 50 ms until the deadline and blocks the calling thread the whole time;
            // with the default of 40 seconds that is at most about 800 checks.
            DateTime endTime = DateTime.Now.AddSeconds(_wellViewerStartupTimeoutSeconds);
            while (DateTime.Now < endTime)
            {
                if (_serverReady) return true;
                Thread.Sleep(50);
            }

            return false;
        }

        public void StartListening()
        {
            // Stopping any existing listener first means a second call replaces the endpoint
            // instead of opening another one.
            StopListening();

            _listener = new ServiceListener<IWellViewerClient>(_LocalListenerName, this);
            _listener.StartListening();
        }

        public void StopListening()
        {
            if (_listener != null)
            {
                // The finally drops the reference even if StopListening throws, so the next
                // StartListening builds a fresh listener while the exception still reaches the
                // caller.
                try
                {
                    _listener.StopListening();
                }
                finally
                {
                    _listener = null;
                }
            }
        }

        public void SendCloseViewer()
        {
            Action toInvoke =
                () =>
                    _CallViaProxy(p => p.RequestClose());
            
            // RunSynchronously returns once the call completes; an exception thrown inside the
            // task stays in the task, which is never waited on, so it does not reach the caller.
            var task = new Task(toInvoke, TaskCreationOptions.None);
            task.RunSynchronously();
        }

        public string GetViewerConfiguration()
        {
            string configuration = string.Empty;
            // The lambda writes into the captured local, and the synchronous run sets it before
            // the return.
            var task = new Task(() => { configuration = _GetViewerConfiguration(); }, TaskCreationOptions.None);
            task.RunSynchronously();

            return configuration;
        }

        private string _GetViewerConfiguration()
        {
            string viewerConfiguration = String.Empty;
            Action toInvoke =
                () =>
                    viewerConfiguration = _CallWithReturnViaProxy(p => p.GetConfiguration());
            // The value is read right after FlushQueue, so the caller gets the viewer's result
            // only if the queued call has run by then, and String.Empty otherwise; a
            // CommunicationException yields null instead.
            AppContext.BeginInvoke(toInvoke);
            AppContext.FlushQueue();

            return viewerConfiguration;
        }

        public void SendActivateViewer()
        {
            Action toInvoke =
                () => _CallViaProxy(p => p.RequestActivate());

            // Queued and not awaited, so this returns before the request is sent.
            AppContext.BeginInvoke(toInvoke);
        }

        public void OpenViewer(string data)
        {
            Action toInvoke = delegate
            { 
                _CallViaProxy(p => p.OpenViewer(data)); 
            };

            AppContext.BeginInvoke(toInvoke);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static void RequestWellViewerShutdown()
        {
            // Uses its own client, so no instance is needed; every exception is swallowed, making
            // the shutdown request best effort.
            var client = new ServiceClient<IWellViewer>(_RemoteServiceName);
            try
            {
                client.CallViaProxy(p => p.RequestShutdown());
            }
            catch (Exception)
            {
                // Closing an invalid channel could throw an Exception. 
                // Unfortunately there are many exceptions that can be thrown by the channel being closed.
            }
        }

        /// <summary>
        /// Both proxy helpers swallow only CommunicationException; any other exception from the
        /// call propagates to the caller.
        /// </summary>
        private void _CallViaProxy(Action<IWellViewer> action)
        {
            try
            {
                _client.CallViaProxy(action);
            }
            catch (CommunicationException)
            {
                // This exception is thrown if the specifc channel used by te proxy has been closed.
                // It is not clear this would ever happen, but we should handle it if so. Instead of throwing
                // an exeption it is just ignored.
            }
        }

        private TReturn _CallWithReturnViaProxy<TReturn>(Func<IWellViewer, TReturn> action)
        {
            try
            {
                return _client.CallWithReturnViaProxy(action);
            }
            catch (CommunicationException)
            {
                // This exception is thrown if the specifc channel used by te proxy has been closed.
                // It is not clear this would ever happen, but we should handle it if so. Instead of throwing
                // an exeption it is just ignored.
            }

            // Reached only after a CommunicationException: null for reference results such as
            // string.
            return default(TReturn);
        }
        #endregion

        #region IWellViewerClient Methods

        /// <summary>
        /// The server calls this method to signal that it is ready.
        /// </summary>
        /// <param name="processId">The ID of the server process.</param>
        public void WellViewerReady(Int32 processId)
        {
            // The monitor is attached before the flag is set, so once WaitForServerReady returns
            // true an unexpected exit is already being watched.
            _EnableProcessMonitor(processId);
            _serverReady = true;
        }

        /// <summary>
        /// The WellViewer calls this to monitor when it is closed.
        /// </summary>
        public void WellViewerClosed(string configuration)
        {
            // Passes the viewer's configuration to the event; unlike WellViewerExiting, this
            // leaves the process monitor attached.
            _NotifyViewerHasClosed(configuration);
        }


        public void WellViewerExiting()
        {
            // Called by the viewer and by the Exited handler; detaching first means a process exit
            // after this call raises no second closed event. The configuration reported is empty.
            _DisableProcessMonitor();
            _NotifyViewerHasClosed(string.Empty);
        }

        private void _NotifyViewerHasClosed(string configuration)
        {
            // The local copy keeps a handler that unsubscribes between the null check and the
            // queueing from causing a null invocation.
            var closedHandler = ViewerHasClosed;
            if (closedHandler != null)
            {
                AppContext.BeginInvoke(closedHandler, this, new ViewerClosedEventArgs(configuration));
            }

        }
        #endregion

        #region Methods for Monitoring Server Process


        private void _EnableProcessMonitor(Int32 processId)
        {
            try
            {
                // Monitor locks are reentrant, so the nested lock taken in _DisableProcessMonitor
                // does not deadlock. Detaching first keeps at most one watched process.
                lock (_processLock)
                {
                    _DisableProcessMonitor();
                    var process = Process.GetProcessById(processId);
                    // Exited is raised only while EnableRaisingEvents is true.
                    process.EnableRaisingEvents = true;
                    process.Exited += _HandleProcessExited;
                    _process = process;
                }
            }
            catch (ArgumentException)
            {
                // Just ignore it
            }
        }

        private void _DisableProcessMonitor()
        {
            lock (_processLock)
            {
                if (_process != null)
                {
                    var oldProcess = _process;
                    _process = null;
                    // Turning off events and removing the handler means a later exit of that
                    // process no longer calls WellViewerExiting.
                    oldProcess.EnableRaisingEvents = false;
                    oldProcess.Exited -= _HandleProcessExited;
                }
            }
        }

        private void _StartProcess(string programPath, string arguments)
        {
            // Splits the path so the program starts in its own folder; for example dir\viewer.exe
            // gives file name viewer.exe and working directory dir.
            var executablePath = Path.GetFileName(programPath);
            var workingDirectory = Path.GetDirectoryName(programPath);
            var startInfo = new ProcessStartInfo
                                {
                                    Arguments = arguments,
                                    FileName = executablePath,
                                    WorkingDirectory = workingDirectory,
                                    WindowStyle = ProcessWindowStyle.Hidden,
                                    CreateNoWindow = true
                                };
            lock (_processLock)
            {
                var process = Process.Start(startInfo);
                // WaitForInputIdle blocks until the new process's message loop is idle and throws
                // if the process has no message loop. The Process object is not kept; monitoring
                // starts later from the id the viewer reports.
                process.WaitForInputIdle();
            }
        }

        private void _HandleProcessExited(object sender, EventArgs e)
        {
            // Runs on a thread-pool thread when the watched process ends and reports the exit as
            // if the viewer had sent WellViewerExiting.
            WellViewerExiting();
        }
        #endregion

        #endregion
    }
}
