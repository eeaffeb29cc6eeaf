using System;
using System.Globalization;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Writes how long ago something happened, e.g. "2 days 3 hours", "5 minutes".
    /// </summary>
    public static class TimeSpanAsText
    {
        /// <summary>
        /// The two largest units of days, hours and minutes, leaving out a zero second unit;
        /// anything under a minute is "0 minutes".
        /// </summary>
        public static string GetTimeSpanAsDuration(TimeSpan timeSpan)
        {
            if (timeSpan.Days > 0)
            {
                return _Join(_Unit(timeSpan.Days, "day"), timeSpan.Hours > 0 ? _Unit(timeSpan.Hours, "hour") : null);
            }
            if (timeSpan.Hours > 0)
            {
                return _Join(_Unit(timeSpan.Hours, "hour"), timeSpan.Minutes > 0 ? _Unit(timeSpan.Minutes, "minute") : null);
            }
            return _Unit(Math.Max(timeSpan.Minutes, 0), "minute");
        }

        private static string _Unit(int count, string unitName)
        {
            return string.Format(CultureInfo.CurrentCulture, "{0} {1}{2}", count, unitName, count == 1 ? string.Empty : "s");
        }

        private static string _Join(string first, string second)
        {
            return second == null ? first : first + " " + second;
        }
    }
}
