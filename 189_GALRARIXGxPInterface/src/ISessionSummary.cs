/*
 * Exposes one session's details through getters: ids, user and project identity, logon time and
 * token, a permissions string, and the admin permissions as GxPAdminPermission values.
 */
using System;
using System.Collections.Generic;

namespace GALRARIX.GxPInterface
{
    public interface ISessionSummary
    {
        string GetSessionId();
        string GetUserId();
        string GetUserName();
        string GetPermissions();
        string GetLogOnTime();
        Guid GetUserGuid();
        bool GetIsLdapUser();
        string GetUserToken();
        Guid GetProjectGuid();
        string GetProjectName();
        ICollection<GxPAdminPermission> GetAdminPermissions();
    }
}
