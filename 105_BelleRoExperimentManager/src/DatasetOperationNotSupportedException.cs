using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.ExperimentManager
{
	/// <summary>
	/// This exception is thrown when an Experiment Manager dataset operation
	/// is not supported.
	/// </summary>
	/// <seealso cref="BelleRo.ExperimentManager"/>
	[Serializable]
	[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId="Dataset")]
	public class DatasetOperationNotSupportedException : ExperimentManagerFailureException
	{
		/// <summary>
		/// Constructs a new instance of DatasetOperationNotSupportedException
		/// </summary>
		public DatasetOperationNotSupportedException()
		{
		}

		/// <summary>
		/// Constructs a new instance of DatasetOperationNotSupportedException
		/// </summary>
		/// <param name="message">Message description.</param>
		public DatasetOperationNotSupportedException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Constructs a new instance of DatasetOperationNotSupportedException
		/// </summary>
		/// <param name="message">Message description.</param>
		/// <param name="inner">Inner exception instance.</param>
		public DatasetOperationNotSupportedException(string message, Exception inner)
			: base(message, inner)
		{
		}

		/// <summary>
		/// Constructs a new instance of DatasetOperationNotSupportedException.  Must not be public.
		/// </summary>
		/// <param name="info">Serialization information parameter.</param>
		/// <param name="context">Serialization context parameter.</param>
		protected DatasetOperationNotSupportedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
