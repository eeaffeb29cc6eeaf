using System;
using System.Runtime.Serialization;

namespace BelleRo.ExperimentManager
{
	/// <summary>
	/// This exception is thrown when BelleRo.ExperimentManager experiences
	/// a fatal error while loading metadata for an image plane.
	/// </summary>
	/// <seealso cref="ExperimentManagerFailureException"/>
	[Serializable]
	public class MetadataLoadFailedException : ExperimentManagerFailureException
	{
		/// <summary>
		/// Constructs a new instance of MetadataLoadFailedException
		/// </summary>
		public MetadataLoadFailedException()
		{
		}

		/// <summary>
		/// Constructs a new instance of MetadataLoadFailedException
		/// </summary>
		/// <param name="message">Message description.</param>
		public MetadataLoadFailedException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Constructs a new instance of MetadataLoadFailedException
		/// </summary>
		/// <param name="message">Message description.</param>
		/// <param name="inner">Inner exception instance.</param>
		public MetadataLoadFailedException(string message, Exception inner)
			: base(message, inner)
		{
		}

		/// <summary>
		/// Constructs a new instance of MetadataLoadFailedException.  Must not be public.
		/// </summary>
		/// <param name="info">Serialization information parameter.</param>
		/// <param name="context">Serialization context parameter.</param>
		protected MetadataLoadFailedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
