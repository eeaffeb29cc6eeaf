namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Wrapper for an external Pellalin application (i.e,CommServer.exe) which takes care of starting and stopping
    /// the said external application and determining the application initialized and is operational.
    /// </summary>
    internal class PellalinImagingApplication : IImagingApplication
    {
        private bool _connecting;
        protected IExternalApplication _externalApplication;
        private readonly object s_lockObject = new object();

        internal PellalinImagingApplication(IExternalApplication application)
        {
            _externalApplication = application;
        }

        private bool IsConnectionCancelled()
        {
            lock (s_lockObject)
            {
                return !_connecting;
            }
        }

        /// <summary>
        /// Connect to the external Pellalin application. This includes starting the external application and waiting
        /// for the application to initialize and become operational.
        /// </summary>
        public void Connect()
        {
            // Marks a connect attempt in progress; Disconnect clears it under the lock, which is
            // how a waiting loop below learns it was cancelled.
            _connecting = true;

            // An application that is already running counts as connected at once, and nothing is
            // started.
            if (_externalApplication.IsRunning())
            {
                return;
            }

            // Start the external application.
            _externalApplication.StartApplication();

            // Let Pellalin have a chance to start up.
            System.Threading.Thread.Sleep(LMBPlugInSettings.Default.PellalinApplicationStartWaitTime);

            // Polls IsRunning up to TimesToTryStart times after the first check, sleeping between
            // polls. For example, a count of 3 allows four checks before the startup exception is
            // thrown.
            var timesToTryStart = _externalApplication.TimesToTryStart();
            // Now that the external app is running,
            // wait till it is initialized to try to connect to it.
            while (!_externalApplication.IsRunning())
            {
                // A Disconnect from another thread ends the wait quietly, without throwing.
                if (IsConnectionCancelled()) return;

                // The post-decrement compares the value before the decrement, so a count of 0
                // throws on the first failed check.
                if (timesToTryStart-- == 0)
                {
                    throw new ApplicationStartupException(_externalApplication.ApplicationPath());
                }
                System.Threading.Thread.Sleep(LMBPlugInSettings.Default.WaitTimeOnPellalinAppStartup);
            }

            _connecting = false;
        }

        /// <summary>
        /// Disconnect from the external Pellalin application. This includes closing the application if the caller has
        /// requested it.
        /// </summary>
        public void Disconnect()
        {
            // Clearing the flag and closing happen under the same lock that IsConnectionCancelled
            // reads, so a pending Connect sees the cancel before the application is closed.
            lock (s_lockObject)
            {
                _connecting = false;
                // The application is closed only when the wrapped application asks for
                // close-on-disconnect and it is currently running.
                if (!_externalApplication.IsCloseOnDisconnect()) return;
                // We should only close it if it was originally running.
                if (!IsRunning()) return;
                _externalApplication.CloseApplication();
            }
        }

        public bool IsRunning()
        {
            return _externalApplication.IsRunning();
        }
    }

}
