/*
 * Empty serializable result, so its type alone forms the logout reply.
 */
using System;
namespace DalsaDex.Shared.Messages.User
{
	[Serializable]
	public class LogoutResultMessage
	{
	}
}
