/*
 * Models the reply to a roles request for a user and project as three nested levels. The response
 * names the user and lists roles, and each role lists the permissions that come with it.
 */
using System;
using System.Collections.Generic;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientResponse
{
    /// <summary>
    /// GetRolesForUser response from Database Permissions
    /// </summary>
    
    public class GetRolesForUserAndProjectPermissions
    {
        /// <summary>
        /// These four strings match the constructor parameters of GxPPermissions one-to-one, so
        /// each entry can be turned into that type directly.
        /// </summary>
        public string Guid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string DisplayText { get; set; }
        public GetRolesForUserAndProjectPermissions()
        {
        }
    }

    /// <summary>
    /// GetRolesForUser response from Database Roles
    /// </summary>
    public class GetRolesForUserAndProjectRoles
    {
        /// <summary>
        /// The role GUID is a string here, while GxPRole.RoleGuid is a Guid, so moving a role
        /// across needs a parse.
        /// </summary>
        public string Guid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The list starts as null, because no constructor here creates it.
        /// </summary>
        public List<GetRolesForUserAndProjectPermissions> Permissions { get ; set; }
        public GetRolesForUserAndProjectRoles()
        {
        }
    }


    /// <summary>
    /// GetRolesForUserAndProject response from Database
    /// </summary>
    public class GetRolesForUserAndProjectJsonResponse
    {
        public string User { get; set; }
        public List<GetRolesForUserAndProjectRoles> Roles { get; set; }

        public GetRolesForUserAndProjectJsonResponse()
        {
        }
    }
}
