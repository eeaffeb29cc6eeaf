/*
 * Pairs a role GUID with the list of permissions granted through that role; both properties can be
 * set freely.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientReturn
{
    /// <summary>
    /// Roles response from Database
    /// </summary>
    public class GxPRole
    {
        public List<GxPPermissions> Permissions { get; set; }

        public Guid RoleGuid { get; set; }
    }
}
