/*
 * Serializable base for messages that carries an optional IExecutionContext describing the calling
 * user, session and language. The parameterless constructor leaves it null.
 */
#region Using

using System;
using DalsaDex.Common.Messages.Context;

#endregion

namespace DalsaDex.Common
{
	[Serializable()]
	public class MessageBase
	{
		#region Public Fields and Auto-Properties

		/// <summary>
		/// Message ExecutionContext
		/// </summary>
		public IExecutionContext ExecutionContext { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// .ctor
		/// </summary>
		public MessageBase()
		{
		}

		public MessageBase(IExecutionContext executionContext)
			: this()
		{
			ExecutionContext = executionContext;
		}

		#endregion
	}
}
