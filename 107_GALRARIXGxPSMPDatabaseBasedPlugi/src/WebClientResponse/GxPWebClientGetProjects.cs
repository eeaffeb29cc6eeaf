/*
 * Models the reply listing a user's projects. It holds a user id and a list of project entries,
 * each with its GUID, name, internal flag and the user's role name.
 */
using System.Collections.Generic;
namespace GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientResponse
{
    /// <summary>
    /// GetProjects response from Database
    /// </summary>
    
    public class GetProjectsForUserProjectJson    
    {
        /// <summary>
        /// The GUID stays a string here, so filling a Guid-typed field such as GxPProject.ProjectId
        /// needs a parse step.
        /// </summary>
        public string Guid { get; set; }
        public string Name { get; set; }
        public bool Internal { get; set; }
        public string RoleName { get; set; }
        public GetProjectsForUserProjectJson()
        {
        }
    }

    /// <summary>
    /// GetProjectsForUser response from Database
    /// </summary>
    public class GetProjectsForUserJsonResponse
    {
        public List<GetProjectsForUserProjectJson> Projects { get; set; }
        public string UserId { get; set; }
        public GetProjectsForUserJsonResponse()
        {
        }

    }
}
