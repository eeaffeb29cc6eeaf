/*
 * Computes the state of a time-limited license from two strings held in fields. The start time is
 * in Unix-epoch seconds and the total duration is in seconds. The constructor evaluates everything
 * immediately. It fills Status, TimeRemaining, TrialPeriod, IsInWarning and WarningMessage, so the
 * object is a snapshot taken at construction. CompareTo orders licenses by remaining time and
 * places them below perpetual licenses.
 */
using System;
using GALRARIX.Licensing.Hasp.Properties;

namespace GALRARIX.Licensing.Hasp.Utilities.EntitlementTypes
{
#pragma warning disable 660,661
	internal class TimeBasedLicenseType : ILicenseType, IComparable<ILicenseType>
#pragma warning restore 660,661
	{
		/// <summary>
		/// A start time equal to this marks a license whose clock has not begun.
		/// </summary>
		private const string UninitializedTimeBasedLicenseValue = "uninitialized";

		private readonly string _timeStarted;
		private readonly string _totalTime;

		public TimeBasedLicenseType(string timeStarted, string totalTime, double daysWhenWarningStarts)
		{
			_timeStarted = timeStarted;
			_totalTime = totalTime;
			DaysWhenWarningStarts = daysWhenWarningStarts;
			DatesLeftOnLicense();
		}

		public string Status { get; private set; }
		public bool IsInWarning { get; private set; }
		public string WarningMessage { get; private set; }

		private void DatesLeftOnLicense()
		{
			// In this branch TrialPeriod stays at its default of zero and IsInWarning stays false.
			// TimeRemaining becomes MaxValue, so such a license sorts above any started time-based
			// one.
			if (_timeStarted == UninitializedTimeBasedLicenseValue)
			{
				Status = Resources.TimeBasedLicenseState_DatesLeftOnLicense__NotStarted;
				TimeRemaining = TimeSpan.MaxValue;
				return;
			}

			// Convert.ToInt64 throws FormatException for non-numeric text. For example, "2592000"
			// gives a 30-day period.
			TrialPeriod = TimeSpan.FromSeconds(Convert.ToInt64(_totalTime));
			TimeRemaining = CalculateTimeLeft(_timeStarted, TrialPeriod);

			var expiresOrExpired = (TimeRemaining.TotalDays < 0)
				? Resources.TimeBasedLicenseState_DatesLeftOnLicense_Expired
				: Resources.TimeBasedLicenseState_DatesLeftOnLicense_Expires;

			// A value of zero or less disables warnings entirely. Example: 30 days total, started
			// 10 days ago, warning at 30: 20 is less than 30, so the warning flag is true and a
			// days-remaining message is produced.
			if (DaysWhenWarningStarts > 0)
			{
				if (TimeRemaining.TotalDays < DaysWhenWarningStarts)
				{
					// An expired license still gets a message but is not flagged as in warning.
					IsInWarning = TimeRemaining.TotalDays > 0;
					if (TimeRemaining.TotalDays < 0)
					{
						// Below -1 day the message is in days. Between -1 and 0 it is in hours:
						// -0.5 days gives "12" hours, after truncation toward zero and Math.Abs.
						WarningMessage = TimeRemaining.TotalDays < -1
							? string.Format(Resources.TimeBasedLicenseState_DatesLeftOnLicense_ExpiredDaysAgo, Math.Abs((int)TimeRemaining.TotalDays))
							: string.Format(Resources.TimeBasedLicenseState_DatesLeftOnLicense_ExpiredHoursAgo, Math.Abs((int)TimeRemaining.TotalHours));
					}
					else
					{
						// The whole TimeSpan is passed, so the resource string's format decides
						// how it is rendered.
						WarningMessage = string.Format(
							TimeRemaining.TotalDays > 1
								? Resources.TimeBasedLicenseState_DatesLeftOnLicense__DaysRemainingBeforeExpires
								: Resources.TimeBasedLicenseState_DatesLeftOnLicense__HoursRemainingBeforeExpires,
							TimeRemaining);
					}
				}
			}

			// The displayed end date is local now plus the remaining time. During daylight saving
			// time, one hour is subtracted first.
			var endDate = DateTime.Now;
			
			if (endDate.IsDaylightSavingTime())
			{
				endDate = endDate.AddHours(-1);
			}

			Status = string.Format("{0} {1}", expiresOrExpired, (endDate + TimeRemaining).ToShortDateString());
		}

		public double DaysWhenWarningStarts { get; private set; }
	  
		public TimeSpan TimeRemaining { get; private set; }
		public TimeSpan TrialPeriod { get; private set; }

		private static TimeSpan CalculateTimeLeft(string startTime, TimeSpan totalDays)
		{
			// Elapsed time since the Unix epoch in UTC, compared with the start offset. Example:
			// started 10 days ago with a 30-day total leaves 20 days.
			var endTime = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			var startTimeOffset = TimeSpan.FromSeconds(Convert.ToInt64(startTime));
			var timeDifference = endTime - startTimeOffset;
			return totalDays - timeDifference;
		}

		/// <summary>
		/// Null compares lower. Perpetual licenses rank above this one. Any other non-time-based
		/// type ranks below it. Two time-based licenses compare by TimeRemaining.
		/// </summary>
		public int CompareTo(ILicenseType other)
		{
			if (other == null)
			{
				return 1;
			}

			if (other is PerpetualLicenseType)
			{
				return -1;
			}

			var otherTimeBased = other as TimeBasedLicenseType;
			if (otherTimeBased == null)
			{
				return 1;
			}

			return TimeRemaining.CompareTo(otherTimeBased.TimeRemaining);
		}
	}
}
