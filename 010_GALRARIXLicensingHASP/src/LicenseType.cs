/*
 * Works out the days left on a feature's license from the HASP license fields. The license type
 * string sets the perpetual and trial flags, total_time in seconds gives the trial period, and
 * time_start in seconds since 1970 gives the start day. DaysLeft is recomputed from the current
 * clock on each read and clamped between 0 and the total days.
 */
#region Using Directives

using System;

#endregion

namespace GALRARIX.LicensingHASP
{
    /// <summary>
    /// This class encapsulates a value for giving information about the license of a feature.  
    /// Essentially, this is the license associated with a master license on the server.
    /// </summary>
    internal class LicenseType
    {
        private const string UninitializedTimeBasedLicenseValue = "uninitialized";
        private const string LicenseTypePerpetual = "perpetual";
        private const string LicenseTypeTrial = "trial";

        private readonly string _timeStarted;
        private readonly string _totalTime;
        /// <summary>
        /// Parsed on first access, so a non-numeric total time throws FormatException then, not in
        /// the constructor.
        /// </summary>
        private readonly Lazy<TimeSpan> _trialPeriod;

        public LicenseType()
            : this(string.Empty, string.Empty, string.Empty)
        {
        }

        internal LicenseType(string license, string timeStarted, string totalTime)
        {
            _totalTime = totalTime;
            _timeStarted = timeStarted;
            IsPerpetual = license == LicenseTypePerpetual;
            IsTrial = license == LicenseTypeTrial;
            _trialPeriod = new Lazy<TimeSpan>(() =>
            {
                if(string.IsNullOrEmpty(_totalTime))
                    return TimeSpan.Zero;

                return TimeSpan.FromSeconds(Convert.ToInt64(_totalTime));
            });
        }

        public long DaysLeft
        {
            get { return DatesLeftOnLicense(); }
        }

        public TimeSpan TrialPeriod
        {
            get { return _trialPeriod.Value; }
        }

        public bool IsPerpetual { get; private set; }
        public bool IsTrial { get; private set; }

        private long DatesLeftOnLicense()
        {
            // A null start time, meaning no time_start element, counts as unlimited and returns
            // int.MaxValue before the trial period is read.
            if (_timeStarted == null)
                return int.MaxValue;

            var totalDays = TrialPeriod.Days;

            // An uninitialized start means the clock has not begun, so the whole period remains.
            var daysLeft = _timeStarted == UninitializedTimeBasedLicenseValue
                ? totalDays
                : CalculateDaysLeft(_timeStarted, totalDays);

            // Example: a 30-day period started 40 days ago gives -10, which is clamped to 0, and a
            // start in the future gives more than 30, which is clamped to 30.
            if (daysLeft < 0)
                daysLeft = 0;

            if (daysLeft > totalDays)
                daysLeft = totalDays;

            return daysLeft;
        }

        private static long CalculateDaysLeft(string startTime, long totalDays)
        {
            var now = (DateTime.Now - new DateTime(1970, 1, 1));
            var startDay = TimeSpan.FromSeconds(Convert.ToInt64(startTime));
            // Counts whole days since 1970 from local time; for example, total 30, start day 19000
            // and today 19010 give 20.
            return totalDays - (now.Days - startDay.Days);
        }
    }
}
