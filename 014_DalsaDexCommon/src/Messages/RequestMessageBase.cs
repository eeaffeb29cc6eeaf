#region Using

using System;
using DalsaDex.Common.Messages.Context;

#endregion

namespace DalsaDex.Common.Messages
{
	/// <summary>
	/// Base of all request messages; Key is the hash key an actor router uses.
	/// </summary>
	[Serializable()]
	public class RequestMessageBase : MessageBase
	{
		#region Public Fields and Auto-Properties

		public string Key { get; set; }

		#endregion

		#region Constructors

		public RequestMessageBase()
		{
		}

		public RequestMessageBase(IExecutionContext context)
			: base(context)
		{
		}

		#endregion
	}
}
