namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
    using System;
    using System.Net.NetworkInformation;

    /// <summary>
    /// Status change handler
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event args</param>
    public delegate void NetworkStatusChangedHandler(object sender, EventArgs e);

    /// <summary>
    /// Network status event class
    /// </summary>
    public static class NetworkStatus
    {
        /// <summary>
        /// Static constructor of network status event class
        /// </summary>
        static NetworkStatus()
        {
            // Clears subscribers before the system network events are hooked below.
            NetworkStatus.AvailabilityChanged = null;
            // Both availability and address changes route to one signal, which currently does
            // nothing, so AvailabilityChanged is never raised.
            NetworkChange.NetworkAvailabilityChanged += (s, e) => SignalAvailabilityChange();
            NetworkChange.NetworkAddressChanged += (s, e) => SignalAvailabilityChange();
        }

        /// <summary>
        /// Network status change event
        /// </summary>
        public static event NetworkStatusChangedHandler AvailabilityChanged;

        /// <summary>
        /// Signal network availability change
        /// </summary>
        private static void SignalAvailabilityChange()
        {
        }
    }
}
