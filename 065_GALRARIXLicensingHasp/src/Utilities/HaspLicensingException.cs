/*
 * Licensing exception that keeps the HASP status code. Its message contains the numeric code, the
 * enum name and an optional prefix.
 */
using System;
using Aladdin.HASP;

namespace GALRARIX.Licensing.Hasp.Utilities
{
	[Serializable]
	internal class HaspLicensingException : LicensingException
	{
		public HaspLicensingException(HaspStatus statusCode, string additionalMessage = null)
			: base(GetErrorMessage(statusCode, additionalMessage))
		{
			Status = statusCode;
		}

		private static string GetErrorMessage(HaspStatus statusCode, string additionalMessage)
		{
			// A non-null message gets a period and two spaces appended, then precedes the standard
			// text. A null message adds nothing.
			var additionalMessagePart = additionalMessage != null ? string.Format("{0}.  ", additionalMessage) : string.Empty;

			return string.Format("{2}Hasp has returned with error code {0} - {1}.", (int)statusCode, statusCode, additionalMessagePart);
		}

		public HaspStatus Status { get; private set; }
	}
}
