/*
 * Models a login reply: a session token, password-change and first-login flags, user id, greeting,
 * contact text, and a nested user record with full name, logon name and an LDAP flag.
 */
namespace GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientResponse
{
    public class LoginUserJson
    {
        public string FullName { get; set; }
        public bool isLdap { get; set; }
        public string LogonName { get; set; }
        public LoginUserJson()
        {
        }
    }
    public class LoginJsonResponse
    {
        public string Token { get; set; }
        public bool PasswordChangeRequired { get; set; }
        public bool IsFirstLogin { get; set; }
        public string UserId { get; set; }
        public string Greeting { get; set; }
        public LoginUserJson User { get; set; }

        public string ContactInfo { get; set; }

        public LoginJsonResponse()
        {
        }
    }
}
