using GALRARIX.AutomationInterface;

// static serverNotification, Static since one can only have one

namespace GALRARIX.AutomationServer
{
    /// <summary>
    /// Server State class, static to avoid multiple instances and maintain a singleton
    /// </summary>
    public static class StaticServerNotification
    {
        /// <summary>
        /// Process-wide: every AutomationService instance reads this single reference.
        /// </summary>
        private static IServerNotifications s_serverNotification = null;
        /// <summary>
        /// Method to set the static reference to the server notify interface
        /// </summary>
        /// <param name="notification"></param>
        static public void SetServerNotification(IServerNotifications notification)
        {
            // Overwrites any earlier reference; existing service instances keep the one they read
            // when constructed.
            s_serverNotification = notification;     // Set up a static reference to the remote object
        }
        internal static IServerNotifications GetServerNotification()
        {
            return s_serverNotification;
        }
    }
}
