/*
 * Login result pairing a string id with the user's Guid.
 */
using System;

namespace DalsaDex.Shared.Messages.User
{
	[Serializable]
	public class LoginResultMessage
	{
		public string Id { get; set; }
		public Guid UserIdentifier { get; set; }
	}
}
