using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.ExperimentManager
{
	/// <summary>
	/// This exception is thrown when an Experiment Manager dataset operation
	/// throws an exception during delete of a dataset.
	/// </summary>
	/// <seealso cref="BelleRo.ExperimentManager"/>
	[Serializable]
	[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId="Dataset")]
	public class DeleteDatasetException : ExperimentManagerFailureException
	{
		/// <summary>
		/// Constructs a new instance of DeleteDatasetException
		/// </summary>
		public DeleteDatasetException()
		{
		}

		/// <summary>
		/// Constructs a new instance of DeleteDatasetException
		/// </summary>
		/// <param name="message">Message description.</param>
		public DeleteDatasetException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Constructs a new instance of DeleteDatasetException
		/// </summary>
		/// <param name="message">Message description.</param>
		/// <param name="inner">Inner exception instance.</param>
		public DeleteDatasetException(string message, Exception inner)
			: base(message, inner)
		{
		}

		/// <summary>
		/// Constructs a new instance of DeleteDatasetException.  Must not be public.
		/// </summary>
		/// <param name="info">Serialization information parameter.</param>
		/// <param name="context">Serialization context parameter.</param>
		protected DeleteDatasetException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
