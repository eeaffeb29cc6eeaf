/*
 * Serializable exception that can carry a ResultStatusEnum status and an ErrorInfo detail
 * alongside the standard message. Only the three-argument constructor sets them. Every other
 * constructor leaves Status at Success, the enum's zero value, and Error null.
 */
#region Using

using System;
using System.Runtime.Serialization;
using DalsaDex.Common.Messages.Errors;

#endregion

namespace DalsaDex.Common.Exceptions
{
	[Serializable()]
	public class DalsaDexException : Exception
	{
		#region Public Properties

		/// <summary>
		/// Status of error
		/// </summary>
		public ResultStatusEnum Status { get; set; }

		/// <summary>
		/// Details of error
		/// </summary>
		public ErrorInfo Error { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// .ctor
		/// </summary>
		public DalsaDexException(string message, ResultStatusEnum status, ErrorInfo error)
			: base(message)
		{
			Status = status;
			Error = error;
		}

		public DalsaDexException()
			: base()
		{ ; }

		public DalsaDexException(string message)
			: base(message)
		{ }

		/// <summary>
		/// Restores only the base Exception state; Status and Error are not read back from the
		/// SerializationInfo here.
		/// </summary>
		protected DalsaDexException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }

		public DalsaDexException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		#endregion
	}
}
