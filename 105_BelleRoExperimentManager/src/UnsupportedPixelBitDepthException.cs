using System;
using System.Runtime.Serialization;

namespace BelleRo.ExperimentManager
{
	/// <summary>
	/// This exception is thrown when BelleRo.ExperimentManager experiences
	/// an unsupported bit depth of image data.
	/// </summary>
	[Serializable]
	public class UnsupportedPixelBitDepthException : ExperimentManagerFailureException
	{
		/// <summary>
		/// Constructs a new instance of UnsupportedPixelBitDepthException
		/// </summary>
		public UnsupportedPixelBitDepthException()
		{
		}

		/// <summary>
		/// Constructs a new instance of UnsupportedPixelBitDepthException
		/// </summary>
		/// <param name="message">Message description.</param>
		public UnsupportedPixelBitDepthException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Constructs a new instance of UnsupportedPixelBitDepthException
		/// </summary>
		/// <param name="message">Message description.</param>
		/// <param name="inner">Inner exception instance.</param>
		public UnsupportedPixelBitDepthException(string message, Exception inner)
			: base(message, inner)
		{
		}

		/// <summary>
		/// Constructs a new instance of UnsupportedPixelBitDepthException.  Must not be public.
		/// </summary>
		/// <param name="info">Serialization information parameter.</param>
		/// <param name="context">Serialization context parameter.</param>
		protected UnsupportedPixelBitDepthException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
