using System;
using System.Globalization;
using System.Runtime.Serialization;
using SoftMaxPro.LMBPlugIn.Properties;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
	/// <summary>
	/// Exception to indicate that PellalinSystem was not started
	/// </summary>
	[Serializable]
	public class ApplicationStartupException : Exception
	{
		/// <summary>
		/// ApplicationStartupException constructor
		/// </summary>
		/// <param name="applicationPath">Path of the application that did not start.</param>
		public ApplicationStartupException(string applicationPath)
			: base(string.Format(CultureInfo.CurrentCulture, Resources.MiniMaxEngineNotStarting, applicationPath))
		{
		}

		/// <summary>
		/// ApplicationStartupException constructor
		/// </summary>
		protected ApplicationStartupException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// ApplicationStartupException constructor
		/// </summary>
		public ApplicationStartupException(String message, Exception inner)
			: base(message,inner)
		{
		}

		/// <summary>
		/// ApplicationStartupException constructor
		/// </summary>
		public ApplicationStartupException()
		{
		}
	}
}
