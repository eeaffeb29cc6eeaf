/*
 * Login request carrying a login, a password and a Guid identifying the user.
 */
using System;

namespace DalsaDex.Shared.Messages.User
{
	[Serializable]
    public class LoginMessage
    {
        public string Login { get; set; }
        public string Password { get; set; }
        public Guid UserIdentifier { get; set; }
    }
}
