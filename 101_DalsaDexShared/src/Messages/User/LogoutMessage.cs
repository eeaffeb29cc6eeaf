/*
 * Logout request naming the user only by a Guid identifier.
 */
using System;

namespace DalsaDex.Shared.Messages.User
{
	[Serializable]
    public class LogoutMessage
    {
        public Guid UserIdentifier { get; set; }
    }
}
