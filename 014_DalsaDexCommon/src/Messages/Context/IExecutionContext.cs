/*
 * Read-only caller context: user name and id, session Guid and a language name.
 */
#region Using

using System;

#endregion

namespace DalsaDex.Common.Messages.Context
{
	public interface IExecutionContext
	{
		string UserName { get; }
		string UserId { get; }
		Guid SessionId { get; }
		string Language { get; }
	}
}
