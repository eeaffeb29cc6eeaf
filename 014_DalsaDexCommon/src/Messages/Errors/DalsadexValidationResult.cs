#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

#endregion

namespace DalsaDex.Common.Messages.Errors
{
	/// <summary>
	/// Serializable copy of a DataAnnotations validation result so it can travel inside error info.
	/// </summary>
	[Serializable()]
	public class DalsadexValidationResult
	{
		#region Static Fields and Constants

		/// <summary>
		/// Never assigned here, so Success holds null.
		/// </summary>
		public static readonly DalsadexValidationResult Success;

		#endregion

		#region Constructors

		/// <summary>
		/// .ctor
		/// </summary>
		public DalsadexValidationResult(string errorMessage)
		{
			// MemberNames stays null with this constructor.
			this.ErrorMessage = errorMessage;
		}

		public DalsadexValidationResult(string errorMessage, IEnumerable<string> memberNames)
		{
			this.ErrorMessage = errorMessage;
			this.MemberNames = memberNames;
		}

		/// <summary>
		/// Copies the message and member names from the DataAnnotations result; a null argument
		/// throws.
		/// </summary>
		public DalsadexValidationResult(ValidationResult validationResult)
		{
			this.ErrorMessage = validationResult.ErrorMessage;
			this.MemberNames = validationResult.MemberNames;
		}

		#endregion

		#region Instance Properties

		/// <summary>The error message describes the cause of the validation error</summary>
		public string ErrorMessage { get; set; }

		/// <summary>
		/// The collection of names related to the cause of the error. Can be <c>null</c> if unknown.
		/// </summary>
		public IEnumerable<string> MemberNames { get; }

		#endregion
	}
}
