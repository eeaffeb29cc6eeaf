#region Using

using System;
using DalsaDex.Common.Messages.Context;
using DalsaDex.Common.Messages.Errors;

#endregion

namespace DalsaDex.Common.Messages
{
	/// <summary>
	/// A base class for simple response messages, containing a result
	/// </summary>
	[Serializable()]
	public class ResponseMessage<T> : ResponseMessageBase
	{
		#region Public Fields and Auto-Properties

		/// <summary>
		/// A model as a response
		/// </summary>
		public T Model { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// .ctor
		/// </summary>
		public ResponseMessage()
		{
		}

		public ResponseMessage(IExecutionContext context)
			: base(context)
		{
		}

		/// <summary>
		/// Supplying a model marks the response as Success; the context may be omitted.
		/// </summary>
		public ResponseMessage(T model, IExecutionContext context = null)
			: this(context)
		{
			this.Model = model;
			Status = ResultStatusEnum.Success;
		}

		/// <summary>
		/// No context is attached here; ExecutionContext stays null.
		/// </summary>
		public ResponseMessage(ResultStatusEnum status, ErrorInfo error)
			: this()
		{
			Status = status;
			Error = error;
		}

		/// <summary>
		/// Status and error are taken as given; Model keeps its default value.
		/// </summary>
		public ResponseMessage(ResultStatusEnum status, ErrorInfo error, IExecutionContext context)
			: this(context)
		{
			Status = status;
			Error = error;
		}

		#endregion
	}
}
