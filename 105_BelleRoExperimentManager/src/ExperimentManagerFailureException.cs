using System;
using System.Runtime.Serialization;

namespace BelleRo.ExperimentManager
{
	/// <summary>
	/// This exception is thrown when BelleRo.ExperimentManager experiences
	/// a fatal error.
	/// </summary>
	[Serializable]
	public class ExperimentManagerFailureException : Exception
	{
		/// <summary>
		/// Constructs a new instance of ExperimentManagerFailureException
		/// </summary>
		public ExperimentManagerFailureException()
		{
		}

		/// <summary>
		/// Constructs a new instance of ExperimentManagerFailureException
		/// </summary>
		/// <param name="message">Message description.</param>
		public ExperimentManagerFailureException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Constructs a new instance of ExperimentManagerFailureException
		/// </summary>
		/// <param name="message">Message description.</param>
		/// <param name="inner">Inner exception instance.</param>
		public ExperimentManagerFailureException(string message, Exception inner)
			: base(message, inner)
		{
		}

		/// <summary>
		/// Constructs a new instance of ExperimentManagerFailureException.  Must not be public.
		/// </summary>
		/// <param name="info">Serialization information parameter.</param>
		/// <param name="context">Serialization context parameter.</param>
		protected ExperimentManagerFailureException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
