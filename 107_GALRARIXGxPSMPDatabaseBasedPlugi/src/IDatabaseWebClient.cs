/*
 * Declares what a database-backed web client must provide: logging in and out, changing passwords,
 * and checking credentials for login, signing and unsigning. It also lists projects, roles per
 * project and user names, and reads the lock timeout and admin contact. Further members set
 * session properties, write single or bulk audit entries, and read audit entries back by document.
 * It reports whether the service is online and raises an event with NetworkEventArgs when the
 * network changes.
 */
using System;
using System.Collections.Generic;
using GALRARIX.GxPInterface;
using GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientResponse;
using GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientReturn;
using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
    public interface IDatabaseWebClient
    {
        GxPLogin Login(string username, string userPassword, string softwareVersion, string computerName, int timeShiftLocal);

        void Logout();

        void ChangePassword(string oldpassword, string newpassword);

        GxPVerifyLogin VerifyLogin(string username, string password);

        List<IGxPProject> GetProjectsForUser();

        GxPRole GetRolesForUserAndProject(Guid projectId);

        /// <summary>
        /// Each entry is a Guid with two strings, and the interface gives them no fixed meaning.
        /// </summary>
        List<Tuple<Guid,string,string>> GetUserNames();

        int GetLockTimeout();

        string GetAdminContact();

        void SetSessionProperties(Guid projectGuid, Guid roleGuid, long permissions);

        void WriteAuditEntry(string eventType,string eventMessage,string comment, string commentedEntryId, string itemGuid);

        int WriteBulkAuditEntry(IEnumerable<string> audits, string itemGuid);
       
        List<AuditEntryListResponse> GetListOfAuditEntries(string documentGuid);

        GxPVerifyLogin VerifySign(string username, string password);

        GxPVerifyLogin VerifyUnsign(string username, string password);

        ConnectionState IsWebServiceOnline(bool reThrow);

        event EventHandler<NetworkEventArgs> OnNetworkChangeEventHandler;
    }

}
