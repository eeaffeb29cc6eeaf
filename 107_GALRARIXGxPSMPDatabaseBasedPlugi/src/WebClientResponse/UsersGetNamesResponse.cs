/*
 * Holds one entry of a names reply from the database service, linking a user's GUID to their logon
 * name and full name.
 */
using System;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientResponse
{
    /// <summary>
    /// GetNames response from Database
    /// </summary>
    public class UsersGetNamesResponse
    {
        public Guid Guid { get; set; }
        public string UserName { get; set; }
        public string FullName { get; set; }

        public UsersGetNamesResponse()
        {
        }
    }
}
