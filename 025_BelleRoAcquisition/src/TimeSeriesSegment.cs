namespace BelleRo.Acquisition
{
    using System;
    using System.Xml.Linq;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;

    /// <summary>
    /// Represents a segment of time series
    /// Consists of a list of parameters
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Naming",
        "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class TimeSeriesSegment : ParameterSuite
    {
        /// <summary>
        /// Enable state access module identifier for the parameter class
        /// </summary>
        private const string EnableStateAccessID = "EnableStateAccess";

        /// <summary>
        /// Interval module identifier for the parameter class
        /// </summary>
        private const string IntervalID = "Interval";

        /// <summary>
        /// Duration module identifier for the parameter class
        /// </summary>
        private const string DurationID = "Duration";

        /// <summary>
        /// Number of time points module identifier for the parameter class
        /// </summary>
        private const string NumberOfTimePointsID = "NumberOfTimePoints";

        /// <summary>
        /// Gets the interval between time points in millisecond
        /// </summary>
        [Scriptable]
        public TimePeriodParameter Interval { get; private set; }

        /// <summary>
        /// Gets the duration between first and last time points in millisecond
        /// </summary>
        [Scriptable]
        public TimePeriodParameter Duration { get; private set; }

        /// <summary>
        /// Gets the number of time points
        /// </summary>
        [Scriptable]
        public ValueParameter<int> NumberOfTimePoints { get; private set; }

        /// <summary>
        /// Gets the state access parameter that all other parameters in this suite grab dependencies from
        /// </summary>
        internal StateAccessParameter EnableStateAccess { get; private set; }

        /// <summary>
        /// Initializes a new instance of the TimeSeriesSegment class
        /// </summary>
        public TimeSeriesSegment()
            : base(Guid.NewGuid().ToString())
        {
            // create state access
            EnableStateAccess = StateAccessParameter.Create(this, EnableStateAccessID, Facets.DefaultFlags);

            // create interval
            Interval = TimePeriodParameter.Create(
                this,
                IntervalID,
                UserStrings.IntervalDisplayName,
                UserStrings.IntervalDescription,
                Facets.Modifiable | Facets.Available | Facets.Visible | Facets.Persistent,
                (double) 0,
                new FixedLimitDouble(0, Double.MaxValue),
                null);

            // create duration
            Duration = TimePeriodParameter.Create(
                this,
                DurationID,
                UserStrings.DurationDisplayName,
                UserStrings.DurationDescription,
                Facets.Modifiable | Facets.Available | Facets.Visible | Facets.Persistent,
                (double) 0,
                new FixedLimitDouble(0, Double.MaxValue),
                null);

            // create number of time points
            NumberOfTimePoints = ValueParameter<int>.Create(
                this,
                NumberOfTimePointsID,
                UserStrings.NumberOfTimePointsDisplayName,
                UserStrings.NumberOfTimePointsDescription,
                Facets.Modifiable | Facets.Available | Facets.Visible | Facets.Persistent,
                1,
                new FixedLimitInt(1, int.MaxValue));

            // Add dependencies
            this._AddDependenciesOnEnableStateAccess();
            // Duration is locked from the start because a new segment has a zero interval.
            this._UpdateDurationModifiable();
            // Interval and point count drive duration, and duration drives point count; the
            // handlers only write when the interval is greater than zero.
            this.Duration.AddDependencyOn(this.Interval, this._RecalculateDuration);
            this.Duration.AddDependencyOn(this.NumberOfTimePoints, this._RecalculateDuration);
            this.NumberOfTimePoints.AddDependencyOn(this.Duration, this._RecalculateNumberOfTimePoints);
        }

        /// <summary>
        /// Clear all dependencies internal
        /// </summary>
        private void _ClearDependencies()
        {
            // Clearing stops the handlers from recalculating while loaded values are being set one
            // by one.
            this.Duration.ClearAllDependencies();
            this.Interval.ClearAllDependencies();
            this.NumberOfTimePoints.ClearAllDependencies();
        }

        /// <summary>
        /// Add dependencies on EnableStateAccess parameter
        /// </summary>
        private void _AddDependenciesOnEnableStateAccess()
        {
            // access states add implicit dependencies
            this.Interval.AddModifiableDependencyOn(this.EnableStateAccess);
            this.Duration.AddModifiableDependencyOn(this.EnableStateAccess);
            this.NumberOfTimePoints.AddModifiableDependencyOn(this.EnableStateAccess);
        }

        /// <summary>
        /// Adjust the time segment configuration according to the given
        /// interval and duration
        /// </summary>
        /// <param name="facets">Reasons that cause the call of this method</param>
        private void _RecalculateNumberOfTimePoints(Facets facets)
        {
            // The tiny offset guards against floating-point error: a duration of 1000 and an
            // interval of 100 give 10, plus 1, which is 11 points, even if the division comes out
            // slightly below 10.
            if (this.Interval.GetValue() > 0d && facets == Facets.Value)
            {
                // Calculate the number of time points
                this.NumberOfTimePoints.Value =
                    (int) Math.Floor((this.Duration.GetValue() + 0.000001) / this.Interval.GetValue()) + 1;
            }
        }

        /// <summary>
        /// Adjust the time segment configuration according to the given
        /// interval and duration
        /// </summary>
        /// <param name="facets">reasons that cause the call of this method</param>
        private void _RecalculateDuration(Facets facets)
        {
            if (facets == Facets.Value)
            {
                this._UpdateDurationModifiable();

                if (this.Interval.GetValue() > 0d)
                {
                    // This gives duration as interval × (points - 1); 11 points at 100 ms gives
                    // 1000 ms, from the first point to the last.
                    this.Duration.Value = this.Interval.GetValue() * (this.NumberOfTimePoints.GetValue() - 1);
                }
            }
        }

        /// <summary>
        /// Update the duration modifiable (Zero interval == duration not modifiable)
        /// </summary>
        private void _UpdateDurationModifiable()
        {
            // With a zero interval, duration cannot be edited, because a point count cannot be
            // derived from it.
            this.Duration.SetIsModifiable(this.Interval.GetValue() > 0d);
        }

        /// <summary>
        /// Loads the parameter suite values from the specified XML element
        /// </summary>
        /// <param name="xmlElement">element to read from</param>
        public override void FromXml(XElement xmlElement)
        {
            // Loaded values are applied without dependencies, so a saved duration and a saved
            // point count cannot overwrite each other while loading.
            _ClearDependencies();
            base.FromXml(xmlElement);
            // Restore dependencies
            this._AddDependenciesOnEnableStateAccess();
            // Duration's modifiable state is recalculated from the loaded interval, since no
            // handler ran during loading.
            this._UpdateDurationModifiable();
            this.Duration.AddDependencyOn(this.Interval, this._RecalculateDuration);
            this.Duration.AddDependencyOn(this.NumberOfTimePoints, this._RecalculateDuration);
            this.NumberOfTimePoints.AddDependencyOn(this.Duration, this._RecalculateNumberOfTimePoints);
        }
    }
}
