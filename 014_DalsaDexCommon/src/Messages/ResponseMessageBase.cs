#region Using

using System;
using DalsaDex.Common.Messages.Context;
using DalsaDex.Common.Messages.Errors;

#endregion

namespace DalsaDex.Common.Messages
{
	/// <summary>
	/// Base of all response messages: the result status, the error details and the hash key an
	/// actor router uses.
	/// </summary>
	[Serializable()]
	public class ResponseMessageBase : MessageBase
	{
		#region Public Fields and Auto-Properties

		public ResultStatusEnum Status { get; set; }

		public ErrorInfo Error { get; set; }

		public string Key { get; set; }

		#endregion

		#region Constructors

		public ResponseMessageBase()
		{
		}

		public ResponseMessageBase(IExecutionContext context)
			: base(context)
		{
		}

		#endregion
	}
}
