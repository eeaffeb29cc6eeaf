/*
 * Callback type for network status changes, which passes no arguments and returns nothing.
 */
namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
    public delegate void NetworkStatusChangedHandler();
}
