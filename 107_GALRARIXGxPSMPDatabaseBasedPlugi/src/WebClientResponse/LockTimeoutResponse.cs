/*
 * Holds a lock timeout setting from the service: whether it is active, and an integer value whose
 * unit is not stated here.
 */
namespace GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientResponse
{
    /// <summary>
    /// LockTimeoutResponse response from Database
    /// </summary>
    public class LockTimeoutResponse
    {
        public bool IsActive { get; set; }
        public int Value { get; set; }
        public LockTimeoutResponse()
        {
        }
    }
}
