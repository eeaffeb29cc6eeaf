namespace GALRARIX.ImageProcessingClient
{
    using GALRARIX.AutomationUtility;
    using GALRARIX.AutomationClient;

    /// <summary>
    /// Provides automation clients.
    /// </summary>
    internal class AutomationClientProvider : ICommunicationClientAccessor
    {
        /// <summary>
        /// Private lock object so outside code cannot take the same lock and block creation of the
        /// provider.
        /// </summary>
        private static readonly object s_syncRoot = new object();
        private static volatile ICommunicationClientAccessor s_accessor;

        #region Interface
        /// <summary>
        /// Creates the automation client.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="dependancyPath">Path of the interface assembly the client depends on.</param>
        /// <returns>The automation client.</returns>
        public IClientCommunication CreateAutomationClient(IConnectionSettings settings, string dependancyPath)
        {
            return AutomationClientAccessor.CreateAutomationClient(settings, dependancyPath);
        }
        #endregion

        #region singleton
        /// <summary>
        /// Private so the only instance is the one handed out by GetAutomationClientProvider.
        /// </summary>
        AutomationClientProvider()
        {
        }

        public static ICommunicationClientAccessor GetAutomationClientProvider()
        {
            // Every call takes the lock, so two threads racing on first use still create a single
            // provider.
            lock (s_syncRoot)  // lock it!
            {
                if (s_accessor == null)
                {
                    s_accessor = new AutomationClientProvider();
                }

            }//end lock
            return s_accessor;
        }
        #endregion
    }
}
