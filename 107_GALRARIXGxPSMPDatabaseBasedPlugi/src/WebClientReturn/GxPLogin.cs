/*
 * Immutable result of a login, built once through its constructor. It exposes the user's names,
 * contact text, GUID, token, and password-change and LDAP flags through private setters.
 */
using System;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientReturn
{
    public class GxPLogin
    {
        public string FullUserName { get; private set; }
        public string LogonName { get; private set; }
        public String ContactInformation { get; private set; }
        public Guid UserGuid { get; private set; }
        public String UserToken { get; private set; }
        public bool ChangePassword { get; private set; }
        public bool IsLdapUser { get; private set; }
        /// <summary>
        /// logonName is the last parameter even though LogonName is declared second, so positional
        /// calls must pass it last or the names get swapped.
        /// </summary>
        public GxPLogin(string fullUserName, String contactInformation, Guid userGuid, String userToken, bool changePassword, bool isLdap,  string logonName)
        {
            this.FullUserName = fullUserName;
            this.ContactInformation = contactInformation;
            this.UserGuid = userGuid;
            this.UserToken = userToken;
            ChangePassword = changePassword;
            this.IsLdapUser = isLdap;
            this.LogonName = logonName;
        }
    }
}
