namespace BelleRo.Utilities
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Signals that custom utilities assemblies cannot perform an operation. 
	/// </summary>
	[Serializable]
	public class UtilitiesFailureException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BelleRo.Utilities.UtilitiesFailureException"/> class.
		/// </summary>
		public UtilitiesFailureException()
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BelleRo.Utilities.UtilitiesFailureException"/> class.
		/// </summary>
		/// <param name='message'>
		/// string speicifying the exception message
		/// </param>
		public UtilitiesFailureException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BelleRo.Utilities.UtilitiesFailureException"/> class.
		/// </summary>
		/// <param name='message'>
		/// string speicifying the exception message
		/// </param>
		/// <param name='inner'>
		/// An exception that is the cause of the current exception
		/// </param>
		public UtilitiesFailureException(string message, Exception inner)
			: base(message, inner)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BelleRo.Utilities.UtilitiesFailureException"/> class.
		/// </summary>
		/// <param name='info'>
		/// The <see cref="System.Runtime.Serialization.SerializationInfo"/> object with serialized data.
		/// </param>
		/// <param name='context'>
		/// The <see cref="System.Runtime.Serialization.StreamingContext"/> object with the context of the current exception object.
		/// </param>
		protected UtilitiesFailureException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
