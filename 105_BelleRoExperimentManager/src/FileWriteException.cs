using System;
using System.Runtime.Serialization;

namespace BelleRo.ExperimentManager
{
	/// <summary>
	/// This exception is thrown when BelleRo.ExperimentManager experiences
	/// an error writing to a file.
	/// </summary>
	[Serializable]
	public class FileWriteException : ExperimentManagerFailureException
	{
		/// <summary>
		/// Constructs a new instance of FileWriteException
		/// </summary>
		public FileWriteException()
		{
		}

		/// <summary>
		/// Constructs a new instance of FileWriteException
		/// </summary>
		/// <param name="message">Message description.</param>
		public FileWriteException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Constructs a new instance of FileWriteException
		/// </summary>
		/// <param name="message">Message description.</param>
		/// <param name="inner">Inner exception instance.</param>
		public FileWriteException(string message, Exception inner)
			: base(message, inner)
		{
		}

		/// <summary>
		/// Constructs a new instance of FileWriteException.  Must not be public.
		/// </summary>
		/// <param name="info">Serialization information parameter.</param>
		/// <param name="context">Serialization context parameter.</param>
		protected FileWriteException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
