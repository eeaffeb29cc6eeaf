/*
 * Holds a project's id and name, both as strings, from a service reply.
 */
namespace GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientResponse
{
    public class ProjectJsonResponse
    {
        public string ProjectId { get; set; }
        public string ProjectName { get; set; }
        public ProjectJsonResponse()
        {
        }
    }
}
