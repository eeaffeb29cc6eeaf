#region Using

using System;
using System.Collections.Generic;

#endregion

namespace DalsaDex.Common.Messages.Errors
{
	/// <summary>
	/// Details of an error carried by a response: a message, further details and validation results.
	/// </summary>
	[Serializable()]
	public class ErrorInfo
	{
		public string Message { get; set; }

		public string Details { get; set; }

		public IEnumerable<DalsadexValidationResult> Validation { get; set; }
	}
}
