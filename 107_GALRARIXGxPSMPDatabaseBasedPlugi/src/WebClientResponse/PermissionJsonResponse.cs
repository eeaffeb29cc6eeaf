/*
 * Holds one permission from a service reply: its name, its id string and whether it is granted.
 */
namespace GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientResponse
{
    public class PermissionJsonResponse
    {
        public string Name { get; set; }
        public string PermissionId { get; set; }
        public bool Granted { get; set; }
        public PermissionJsonResponse()
        {
        }
    }
}
