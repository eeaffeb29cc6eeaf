#region Using

using System;
using DalsaDex.Common.Messages.Context;

#endregion

namespace DalsaDex.Common.Messages
{
	/// <summary>
	/// A base class for simple request messages
	/// </summary>
	[Serializable()]
	public class RequestMessage<T> : RequestMessageBase
	{
		#region Public Fields and Auto-Properties

		/// <summary>
		/// Model
		/// </summary>
		public T Model { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// .ctor
		/// </summary>
		public RequestMessage()
		{
		}

		public RequestMessage(IExecutionContext context)
			: base(context)
		{
		}

		/// <summary>
		/// Chains through the context constructor, so ExecutionContext is set before Model.
		/// </summary>
		public RequestMessage(T model, IExecutionContext context)
			: this(context)
		{
			Model = model;
		}

		#endregion
	}
}
