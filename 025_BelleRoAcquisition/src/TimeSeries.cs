namespace BelleRo.Acquisition
{
    using System;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Xml.Linq;
    using BelleRo.Globals;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Parameters.Windows;
    using PlaneLocation = BelleRo.Utilities.BaseTypes.PlaneLocation;

    /// <summary>
    /// Time series acquisition
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "Microsoft.Naming",
        "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class TimeSeries : ProtocolSeriesBase, IProtocolSeriesInternal
    {
        /// <summary>
        /// TimeSeries module identifier for the parameter class
        /// </summary>
        private const string TimeSeriesID = "TimeSeriesForProtocol";
        #region Strings forms the meta data parameter names

        /// <summary>
        /// Time segment collection module identifier for the parameter class
        /// </summary>
        private const string TimeSegmentsCollectionID = "TimeSegmentsCollection";
        
        /// <summary>
        /// Add time segment module identifier for the parameter class
        /// </summary>
        private const string AddSegmentID = "AddSegment";

        /// <summary>
        /// Add time segment at end module identifier for the parameter class
        /// </summary>
        private const string AddSegmentAtEndID = "AddSegmentAtEnd";

        /// <summary>
        /// Remove time segment module identifier for the parameter class
        /// </summary>
        private const string RemoveTimeSegmentID = "RemoveTimeSegment";

        /// <summary>
        /// Enable state access identifier for the parameter class
        /// </summary>
        private const string EnableStateAccessID = "EnableStateAccess";

        /// <summary>
        /// Acquire state access identifier for the parameter class
        /// </summary>
        private const string AcquireStateAccessID = "AcquireStateAccess";

        /// <summary>
        /// Snap state access identifier for the parameter class
        /// </summary>
        private const string SnapStateAccessID = "SnapStateAccess";

        #endregion

        /// <summary>
        /// Acquisition protocol instance the time series acquisition uses
        /// </summary>
        private readonly IAcquisitionProtocol _acquisitionProtocol;

        /// <summary>
        /// Current time point
        /// </summary>
        private int _currentTimePoint;

        /// <summary>
        /// Index of the current time segment
        /// </summary>
        private int _currentTimeSegment;

        /// <summary>
        /// Calculate the number of steps
        /// </summary>
        private void _ForceUpdateNumberOfSteps()
        {
            // Default value
            int numOfSteps = 1;

            // NumberOfSteps only sums the segments while both the series-level enable access and
            // the snap access allow changes; otherwise the series counts as a single step.
            bool _accessEnabled = _EnableStateAccess.UiIsModifiable && SnapStateAccess.UiIsModifiable;

            // Calculate the total number of steps
            if (_accessEnabled)
            {
                // Each segment has at least one time point because NumberOfTimePoints is limited
                // to 1 or more, so two segments of 5 and 3 points give 8 steps.
                numOfSteps = Segments.Sum(segment => segment.NumberOfTimePoints.GetValue());
            }

            // The result is written even when it is unchanged, so callers can force a refresh
            // after the segment list or access state changes.
            NumberOfSteps.SetValue(numOfSteps);
        }

        private void _UpdateNumberOfSteps(Facets facets)
        {
            // This dependency callback also fires for availability and modifiability changes; only
            // a real value change of a segment's point count alters the total.
            if (facets == Facets.Value)
            {
                this._ForceUpdateNumberOfSteps();
            }
        }

        /// <summary>
        /// Gets or sets the inner-most sub-acquisition
        /// </summary>
        public override ProtocolSeriesBase InnerSeries
        {
            get; set;
        }

        /// <summary>
        /// Gets the time segments collection
        /// </summary>
        [Scriptable]
        public CollectionParameter<TimeSeriesSegment> Segments { get; private set; }

        /// <summary>
        /// Gets the add segment command parameter that inserts a segment before the
        /// segment passed as command data, or at the end if none is given
        /// </summary>
        public CommandParameter AddSegment { get; private set; }

        /// <summary>
        /// Gets the add segment at the end command parameter that adds a segment at the end of 
        /// segment list.
        /// </summary>
        public CommandParameter AddSegmentAtEnd { get; private set; }
        
        /// <summary>
        /// Gets or sets the remove segment command parameter that removes a segment from the list
        /// </summary>
        public CommandParameter RemoveSegment { get; private set; }

        /// <summary>
        /// Gets the state access that all enable state access depends on
        /// </summary>
        private StateAccessParameter _EnableStateAccess { get; set; }

        /// <summary>
        /// Gets the threshold state access parameter that enable/disables acquire button
        /// </summary>
        public StateAccessParameter AcquireStateAccess { get; private set; }

        /// <summary>
        /// Gets the threshold state access parameter that enable/disables snap button
        /// </summary>
        public StateAccessParameter SnapStateAccess { get; private set; }

        /// <summary>
        /// Add a new time segment 
        /// </summary>
        /// <param name="segmentLocation">insert location, null for append at end</param>
        private void _AddSegment(object segmentLocation)
        {
            // Find out the location
            int segLocation = Segments.IndexOf(segmentLocation as TimeSeriesSegment);
            // Dependencies are attached before the segment joins the collection, so later edits to
            // its point count already update NumberOfSteps.
            TimeSeriesSegment timeSeg = new TimeSeriesSegment();
            this._AddDependenciesOnTimeSegment(timeSeg);
            // Both null and a segment that is not in the list give -1, so either case appends at
            // the end.
            if (segLocation == -1)
            {
                Segments.Add(timeSeg);
            }
            else
            {
                Segments.Insert(segLocation, timeSeg);
            }

            // The recount runs here and not through a dependency, because adding a segment changes
            // no watched parameter value.
            this._ForceUpdateNumberOfSteps();
        }

        /// <summary>
        /// Add a time segment at the end of segments list
        /// </summary>
        /// <param name="segmentLocation">segment location</param>
        private void _AddSegmentAtEnd(object segmentLocation)
        {
            // The command data is ignored and null is passed, so this always appends.
            this._AddSegment(null);
        }

        /// <summary>
        /// Removes a segment from the list 
        /// </summary>
        /// <param name="segment">Segment to be removed</param>
        private void _RemoveSegment(object segment)
        {
            // Cannot remove the last time segment
            if (Segments.Count == 1)
            {
                // At least one segment must always remain, so NumberOfSteps and the
                // step-to-segment lookups always have something to read.
                throw new ArgumentException("Cannot remove the last time segment");
            }

            // A null or non-segment argument falls through without any change and without an
            // error.
            TimeSeriesSegment segToDelete = segment as TimeSeriesSegment;
            if (segToDelete != null)
            {
                if (Segments.Contains(segToDelete))
                {
                    // Dependencies are cleared before removal so the detached segment no longer
                    // drives NumberOfSteps or follows the access states.
                    this._RemoveAllDependenciesOnTimeSegment(segToDelete);
                    Segments.Remove(segToDelete);
                    this._ForceUpdateNumberOfSteps();
                }
                else
                {
                    throw new ArgumentException("Cannot remove the time segment because it does not exist ");
                }
            }
        }

        // Removes a time segment from the collection by index
        public void RemoveSegmentByIndex(int index)
        {
            // The index must exists
            if (index >= this.Segments.Count)
            {
                // Only the upper bound is checked here; a negative index fails inside the
                // collection indexer instead.
                throw new ArgumentException("Cannot remove the time segment because it does not exist ");
            }

            _RemoveSegment(this.Segments[index]);
        }

        /// <summary>
        /// Initializes a new instance of the TimeSeries class
        /// </summary>
        /// <param name="protocol">AcquisitionProtocol instance the time series protocol uses</param>
        public TimeSeries(IAcquisitionProtocol protocol) : 
            base(TimeSeriesID)
        {
            if (protocol == null)
            {
                throw new ArgumentNullException("protocol");
            }

            // IsSeriesUsed is marked persistent and switched on, so a new time series takes part
            // in acquisition and saves that state.
            IsSeriesUsed.SetIsPersistent(true);
            IsSeriesUsed.SetValue(true);

            // create time point collection
            Segments = CollectionParameter<TimeSeriesSegment>.Create(
                this,
                TimeSegmentsCollectionID,
                UserStrings.TimeSegmentsDisplayName,
                UserStrings.TimeSegmentsDescription);

            // create AddSegment parameter
            AddSegment = CommandParameter.Create(
                this,
                AddSegmentID,
                UserStrings.AcquisitionAddTimeSegment,
                UserStrings.AcquisitionAddTimeSegmentDescription,
                this._AddSegment,
                Facets.Modifiable |
                Facets.Available | Facets.Visible);

            // create AddSegmentAtEnd parameter
            AddSegmentAtEnd = CommandParameter.Create(
                this,
                AddSegmentAtEndID,
                UserStrings.AcquisitionAddTimeSegmentAtEnd,
                UserStrings.AcquisitionAddTimeSegmentAtEndDescription,
                this._AddSegmentAtEnd,
                Facets.Modifiable |
                Facets.Available | Facets.Visible);

            // create RemoveSegment parameter
            RemoveSegment = CommandParameter.Create(
                this,
                RemoveTimeSegmentID,
                UserStrings.AcquisitionRemoveTimeSegment,
                UserStrings.AcquisitionRemoveTimeSegmentDescription,
                this._RemoveSegment,
                Facets.Modifiable |
                Facets.Available | Facets.Visible);

            // create state access parameters
            _EnableStateAccess = StateAccessParameter.Create(this, EnableStateAccessID, Facets.DefaultFlags);
            AcquireStateAccess = StateAccessParameter.Create(this, AcquireStateAccessID, Facets.DefaultFlags);
            SnapStateAccess = StateAccessParameter.Create(this, SnapStateAccessID, Facets.DefaultFlags);

            // Enabling follows IsSeriesUsed through _HandleIsSeriesUsedChanged, which requires the
            // series to be both available and switched on.
            _EnableStateAccess.AddDependencyOn(IsSeriesUsed, this._HandleIsSeriesUsedChanged);

            // access states add implicit dependencies
            NumberOfSteps.AddModifiableDependencyOn(_EnableStateAccess);
            // Segments and the segment commands become modifiable only when both the enable access
            // and the snap or acquire access allow it.
            Segments.AddModifiableDependencyOn(_EnableStateAccess);
            AddSegment.AddModifiableDependencyOn(_EnableStateAccess);
            AddSegmentAtEnd.AddModifiableDependencyOn(_EnableStateAccess);
            RemoveSegment.AddModifiableDependencyOn(_EnableStateAccess);
            NumberOfSteps.AddModifiableDependencyOn(SnapStateAccess);
            Segments.AddModifiableDependencyOn(SnapStateAccess);
            AddSegmentAtEnd.AddModifiableDependencyOn(SnapStateAccess);
            // Switching the series on or off is blocked through AcquireStateAccess, but not
            // through _EnableStateAccess, so it can still be changed while the series is off.
            IsSeriesUsed.AddModifiableDependencyOn(AcquireStateAccess);
            AddSegment.AddModifiableDependencyOn(AcquireStateAccess);
            RemoveSegment.AddModifiableDependencyOn(AcquireStateAccess);

            // Register to be notified when a change occurs in the collection
            Segments.CollectionChanged += this._HandleSegmentsChanged;            
            // This is called once by hand to set the initial modifiable state of RemoveSegment
            // before any collection event fires.
            this._HandleSegmentsChanged(null, null);

            // create initial TimeSegment
            _AddSegment(null);
              
            // The protocol is stored last, so any code in this constructor that reads
            // _acquisitionProtocol would see null.
            this._acquisitionProtocol = protocol;
        }

        private void _HandleIsSeriesUsedChanged(Facets facets)
        {
            // add dependencies between IsSeriesUsed and _EnableStateAccess. 
            // should be assigned to direct modifiable 
            if (facets == Facets.Value || facets == Facets.Modifiable || facets == Facets.Available)
            {
                // Both availability and value are required, so a series that is switched on but
                // unavailable still locks its segments.
                _EnableStateAccess.SetIsModifiable(
                    IsSeriesUsed.GetIsAvailable() && IsSeriesUsed.GetValue());
            }
        }

        private void _HandleSegmentsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // allows segments collection deletion only when more than one segment exists
            RemoveSegment.SetIsModifiable(Segments.Count > 1);
        }

        /// <summary>
        /// Frees resources and deregisters from all parameters delegates
        /// </summary>
        public void Shutdown()
        {
            // deregister from collection changed delegate
            Segments.CollectionChanged -= this._HandleSegmentsChanged;

            // ClearDependncies on commands
            RemoveSegment.ClearAllDependencies();
            // Dependencies are cleared on the commands first, then on the step count and access
            // parameters, then on each segment's parameters, and finally on the collection.
            AddSegment.ClearAllDependencies();
            AddSegmentAtEnd.ClearAllDependencies();

            NumberOfSteps.ClearAllDependencies();
            
            IsSeriesUsed.ClearAllDependencies();
            AcquireStateAccess.ClearAllDependencies();
            SnapStateAccess.ClearAllDependencies();
            _EnableStateAccess.ClearAllDependencies();
            
            foreach (ParameterBase parameter in Segments.SelectMany(segment => segment.Cast<ParameterBase>()))
            {
                parameter.ClearAllDependencies();
            }

            // ClearDependncies on Segments
            Segments.ClearAllDependencies();
        }

        /// <summary>
        /// Moves to the position actions need to be acquired at the start of the acquisition
        /// </summary>
        public override void MoveToInitialPosition()
        {
            // Progress counters restart at the first point of the first segment, matching TimeStep
            // 0.
            this._currentTimePoint = 0;
            this._currentTimeSegment = 0;

            PlaneLocation position = this._acquisitionProtocol.ProtocolQueue.PlaneLocation;
            position.TimeStep = 0;

            if (this.InnerSeries != null)
            {
                this.InnerSeries.MoveToInitialPosition();
            }
            else
            {
                // A time series cannot run alone; it always needs an inner series to acquire at
                // each time point.
                throw new AcquisitionFailureException("Failure when start time series acquisition without any inner series");
            }
        }

        /// <summary>
        /// Moves to the next position.  Returns false if the end of the experiment has been reached
        /// </summary>
        /// <returns>
        /// whether position movement is successful or not
        /// </returns>
        public override bool MoveToNextPosition()
        {
            if (this.InnerSeries == null)
            {
                // The inner series is advanced first; time moves on only after the inner series
                // has completed a full pass.
                throw new AcquisitionFailureException("Failure when doing time series acquisition without any inner series");
            }

            // Advance time step
            return this.InnerSeries.MoveToNextPosition() && (!this.IsSeriesUsed.GetValue() || this._AdvanceTimePoint());
        }

        /// <summary>
        /// Advances to next time point
        /// </summary>
        /// <returns>
        /// true if the end of time point is reached
        /// </returns>
        private bool _AdvanceTimePoint()
        {
            // The return value is true when the last point of the last segment has been passed,
            // and the caller uses it to keep going.
            this._currentTimePoint++;

            // Update the PlaneLocation
            PlaneLocation position = this._acquisitionProtocol.ProtocolQueue.PlaneLocation;
            // TimeStep counts across all segments and is never reset per segment, so it matches
            // the totals from NumberOfSteps.
            position.TimeStep += 1;

            if (this._currentTimeSegment >= this.Segments.Count)
            {
                // This signifies a programming error.
                throw new AcquisitionFailureException("Wrong time segments");
            }

            // When all time points of the current segment are done, move on to the next segment
            if (this._currentTimePoint == this.Segments[this._currentTimeSegment].NumberOfTimePoints.GetValue())
            {
                //
                // Disable change to current segment
                //
                this.Segments[this._currentTimeSegment].EnableStateAccess.SetIsModifiable(false);

                // Advance to next segment
                this._currentTimeSegment++;
                // The point counter resets when moving to the next segment, so points are counted
                // per segment while TimeStep keeps rising.
                this._currentTimePoint = 0;
                if (this._currentTimeSegment == this.Segments.Count)
                {
                    // No more time segments, end time series acquisition
                    return true;
                }
            }

            // Have not reach the end
            return false;
        }

        #region IProtocolSeriesInternal Members

        /// <summary>
        /// instructs this protocol series to move to the specified position 
        /// and to perform the necessary actual position change if
        /// necessary (as opposed to resumption of an aborted run)
        /// </summary>
        /// <param name="position">desired TimeStep</param>
        void IProtocolSeriesInternal.MoveToPosition(PlaneLocation position)
        {
            // Valid steps run from 0 to NumberOfSteps - 1; with segments of 5 and 3 points,
            // TimeStep 8 is rejected.
            if (position.TimeStep < 0 || position.TimeStep >= NumberOfSteps.GetValue())
            {
                throw new AcquisitionFailureException("MoveToPosition TimeStep is out-of-range.");
            }

            // Move inner series to position
            IProtocolSeriesInternal innerInternal = this.InnerSeries as IProtocolSeriesInternal;
            if (innerInternal != null)
            {
                // Inner series is the internal type, safe to move to position
                innerInternal.MoveToPosition(position);
            }

            // Counters are only rebuilt when the series is used; otherwise the inner series alone
            // is positioned.
            if (this.IsSeriesUsed.GetValue())
            {
                // Set the target position for this series
                this._acquisitionProtocol.ProtocolQueue.PlaneLocation.TimeStep = position.TimeStep;

                // Calculate time step number to get to the specified item
                this._currentTimeSegment = 0;
                this._currentTimePoint = 0;
                // This replays the same steps as _AdvanceTimePoint to rebuild segment and point;
                // for example, TimeStep 6 with segments of 5 and 3 gives segment 1, point 1, and
                // segment 0 is locked.
                for (int step = 0; step < position.TimeStep; step++)
                {
                    this._currentTimePoint ++;
                    if (this._currentTimePoint == Segments[this._currentTimeSegment].NumberOfTimePoints.GetValue())
                    {
                        //
                        // Disable change to current segment
                        //
                        Segments[this._currentTimeSegment].EnableStateAccess.SetIsModifiable(false);

                        // Have reached current segment's end, move to next segment
                        this._currentTimePoint = 0;

                        // Advance to next segment
                        this._currentTimeSegment++;
                        // Reaching the end can only happen if TimeStep equals the total, which the
                        // range check above already rules out.
                        if (this._currentTimeSegment == Segments.Count)
                        {
                            // no more time segments
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// instructs this protocol series to update acquire state access
        /// whenever acquisition is completed
        /// </summary>
        void IProtocolSeriesInternal.AcquisitionComplete()
        {
            // Pass the event to the inner series
            IProtocolSeriesInternal innerInternal = this.InnerSeries as IProtocolSeriesInternal;
            if (innerInternal != null)
            {
                innerInternal.AcquisitionComplete();
            }

            // Finishing the run unlocks every segment that was locked while it was being imaged.
            if (this.IsSeriesUsed.GetValue())
            {
                foreach (TimeSeriesSegment segment in Segments)
                {
                    segment.EnableStateAccess.SetIsModifiable(true);
                }
            }
        }

        #endregion

        /// <summary>
        /// Loads the parameter suite values from the specified XML element
        /// </summary>
        /// <param name="xmlElement">element to read from</param>
        public override void FromXml(XElement xmlElement)
        {
            // Remove the all the dependencies on the time segments,
            // otherwise number of steps is calculated when set by persistence
            // when MoveToPosition/Acquire is being executed
            foreach (TimeSeriesSegment timeSegment in Segments)
            {
                // Without these dependencies, loading point counts does not trigger a recount for
                // each segment while persistence is setting values.
                this._RemoveAllDependenciesOnTimeSegment(timeSegment);
            }

            // Remove the dependencies of NumberOfSteps,
            // otherwise number of steps is calculated when set by persistence
            // when MoveToPosition/Acquire is being executed
            NumberOfSteps.ClearAllDependencies();

            // The segment list may be replaced while loading, so dependencies are reattached to
            // whatever segments exist afterwards.
            base.FromXml(xmlElement);

            // Restore the dependencies on time segments
            foreach (TimeSeriesSegment timeSegment in Segments)
            {
                this._AddDependenciesOnTimeSegment(timeSegment);
            }

            // Assumes EnableStateAccess gets restored first
            this._ForceUpdateNumberOfSteps();

            // Update the EnableState Access
            this._EnableStateAccess.SetIsModifiable(
                this.IsSeriesUsed.GetIsAvailable() && this.IsSeriesUsed.GetValue());
        }

        #region TimeSegment private functions

        /// <summary>
        /// Add the dependencies  NumberOfSteps relight on each time segment
        /// </summary>
        /// <param name="timeSegment">time segment to attach dependencies</param>
        private void _AddDependenciesOnTimeSegment(TimeSeriesSegment timeSegment)
        {
            // Changes to the segment's point count drive the NumberOfSteps total; the segment's
            // own access follows both the series enable access and the snap access.
            this.NumberOfSteps.AddDependencyOn(timeSegment.NumberOfTimePoints, this._UpdateNumberOfSteps);
            timeSegment.EnableStateAccess.AddModifiableDependencyOn(this._EnableStateAccess);
            timeSegment.EnableStateAccess.AddModifiableDependencyOn(this.SnapStateAccess);
        }

        /// <summary>
        /// Remove dependencies on NumberOfSteps defined in the time segment class
        /// </summary>
        /// <param name="timeSegment">timesegment to remove dependencies on</param>
        private void _RemoveAllDependenciesOnTimeSegment(TimeSeriesSegment timeSegment)
        {
            // Clearing every parameter also removes the segment's own links between interval,
            // duration and point count.
            this.NumberOfSteps.RemoveDependencyOn(timeSegment.NumberOfTimePoints);
            foreach (ParameterBase parameter in timeSegment.Cast<ParameterBase>())
            {
                parameter.ClearAllDependencies();
            }
        }

        #endregion TimeSegment private functions

        #region Calculate time interval at a tep

        /// <summary>
        /// Calculate the index of TimeSegment which containing the given time step
        /// </summary>
        /// <param name="timeStep">Time step required</param>
        /// <returns>
        /// Index of TimeSeriesSegment of the specified time step
        /// </returns>
        private int _GetSegmentNumberOfPoint(int timeStep)
        {
            // Find out which segment the time step belongs 
            int currentTimeStep = 0;
            // Step 7 with segments of 5 and 3 points gives cumulative totals of 5 and 8, so it
            // belongs to segment 1.
            int indexOfIntervalParameter = 0;
            foreach (TimeSeriesSegment timeSegment in Segments)
            {
                // Value is cast to int here, while the other code reads the point count through
                // GetValue.
                currentTimeStep += (int)timeSegment.NumberOfTimePoints.Value;
                if (timeStep < currentTimeStep)
                {
                    return indexOfIntervalParameter;
                }
                indexOfIntervalParameter++;
            }

            // indexOfIntervalParameter should not equal Segments.Count
            return -1;
        }

        /// <summary>
        /// Gets the time span between two specified steps
        /// Slow IO operation - should be called only at the end of the experiment
        /// </summary>
        /// <param name="nextStep">time step required</param>
        /// <param name="currentStep">current time step required</param>
        /// <returns>
        /// Time span between the specified time steps
        /// </returns>
        public TimeSpan GetIntervalBetweenTwoSteps(int nextStep, int currentStep)
        {
            // Each step adds the interval of the segment it starts in, so steps 4 to 6 with
            // intervals of 100 and 200 ms give 100 + 200 = 300 ms.
            double totalInterval = 0.0;
            // If nextStep is not greater than currentStep, the loop does not run and the result is
            // a zero time span.
            for (int step = currentStep; step < nextStep; step++)
            {
                int currentSegment = this._GetSegmentNumberOfPoint(step);
                if (currentSegment >= 0)
                {
                    totalInterval += Segments[currentSegment].Interval.GetValue();
                }
                else
                {
                    throw new ArgumentOutOfRangeException("nextStep", "Get interval ask for a time step that exceeds entire time lapse");
                }
            }

            // Intervals are kept in milliseconds.
            return TimeSpan.FromMilliseconds(totalInterval);
        }
        #endregion
    }
}
