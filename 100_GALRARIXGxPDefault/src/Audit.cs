/*
 * Holds one audit entry as five settable strings, with the date-time already formatted by the
 * caller, and fills them all through the constructor without any checks.
 */
using System;
using GALRARIX.GxPModelInterface;

namespace GALRARIX.GxPDefault
{
	/// <summary>
	///     A default implementation of the IAudit
	/// </summary>
	public class Audit : IAudit
	{
		/// <summary>
		/// Each argument is stored as given, so null values stay null.
		/// </summary>
		public Audit(string formattedDateTime, string userId, string userNameLabel, string userName, string note)
		{
			DateTime = formattedDateTime;
			UserId = userId;
			UserName = userName;
			Note = note;
			UserNameLabel = userNameLabel;
		}
		public string DateTime { get; set; }

		public string UserName { get; set; }

		public string UserId { get; set; }

		public string Note { get; set; }

		public string UserNameLabel { get; set; }
	}
}
