namespace GALRARIX.Workflow.SoftMaxPro.Activities.CycleLoop
{
    using GALRARIX.Workflow.Presentation.Activities;
    using GALRARIX.Workflow.SoftMaxPro.ActivityValidation;
    using global::SoftMaxPro.Services;
    using System;
    using System.Activities;
    using System.Activities.DynamicUpdate;
    using System.Activities.Statements;
    using System.Activities.Tracking;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using Properties = GALRARIX.Workflow.SoftMaxPro.Properties;

    /// <summary>
    /// An framework extension activity that delays execution of activities for a given timespan.
    /// </summary>
    [Designer(typeof(CycleLoopDesigner))]
    public class CycleLoopActivity : ValidatedNativeActivity, IActivityHost
    {
        #region Activity properties

        /// <summary>
        /// Gets a collection of activities that are executed sequentially after a delay each time.
        /// </summary>
        [DefaultValue(null)]
        public Collection<Activity> Activities
        {
            // Returns the inner Sequence's collection, so items added here run inside the body.
            get
            {
                // The Atomic that surrounds the user added activities could change and
                // this collection would continue to return a valid value to the user.
                return _bodySequence.Activities;
            }
        }

        /// <summary>
        /// Gets or sets the amount of time. Interval is expected to be a Interval with units of time.
        /// </summary>
        public TimeSpan Interval { get; set; }

        /// <summary>
        /// Gets the amount time the cycle loop waits for the Interval time since the loop started.
        /// </summary>
        public InArgument<TimeSpan> IntervalInArgument
        {
            // This is a hack to create a dynamic InArgument from a intrinsic type.
            get
            {
                // A new InArgument is made on every read from the current Interval, so changes to
                // Interval show up on the next read.
                return new InArgument<TimeSpan>(Interval);
            }
        }

        /// <summary>
        /// Gets or sets the count of cycles. Gets calculated from TotalTime divided by Interval.
        /// </summary>
        public InArgument<int> Cycles { get; set; }

        /// <summary>
        /// Gets or sets the TotalTime of the cycle. Gets calculated from Cycles multiplied by the Interval.
        /// </summary>
        public TimeSpan TotalRunTime { get; set; }

        #endregion Activity properties

        #region Consructor

        /// <summary>
        /// Children are appended in enumeration order after the default constructor has built the
        /// body sequence.
        /// </summary>
        public CycleLoopActivity(IEnumerable<Activity> body): this()
        {
            foreach (Activity item in body)
            {
                Activities.Add(item);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CycleLoopActivity"/> class.
        /// </summary>
        public CycleLoopActivity()
        {
            DisplayName = "Cycle";
            // The default of one cycle with zero times matches the validation case TotalRunTime ==
            // Interval == 0.
            Cycles = new InArgument<int>(1);
            Interval = TimeSpan.Zero;
            TotalRunTime = TimeSpan.Zero;

            // Initialize workflow variable used to request a delay.
            this._remainingTimeVariable = new Variable<TimeSpan>("DelayLoopInternalRemainingTimeSpan", TimeSpan.Zero);

            // Initialize the workflow Delay activity used to delay the next loop.
            this._internalDelayActivity = new Delay
            {
                Duration = new InArgument<TimeSpan>(this._remainingTimeVariable)
            };

            // Initialize the counter for the number of times this will loop.
            this._count = new Variable<int>("DelayLoopInnerCount");
            // Wall-clock time when the next cycle may start, set when a cycle begins and read
            // after the body or delay completes.
            this._nextDelayUntil = new Variable<DateTime>("DelayLoopInternalUntil");
            this._bodySequence = new Sequence();
        }

        #endregion Consructor

        #region Activity overridden methods

        protected override void OnCreateDynamicUpdateMap(
            NativeActivityUpdateMapMetadata metadata,
            Activity originalActivity)
        {
            // Allows dynamic update to change the children of a running instance.
            metadata.AllowUpdateInsideThisActivity();
        }

        /// <summary>
        /// Stores the private WF activities in the metadata so they run and stores the variables in the metadata to work.
        /// </summary>
        /// <param name="metadata">The activity metadata to update.</param>
        protected override void CacheMetadata(NativeActivityMetadata metadata)
        {
            // The body and delay are implementation children, so the workflow runtime can schedule
            // them but workflow authors cannot see them.
            metadata.AddImplementationChild(this._bodySequence);
            metadata.AddImplementationChild(this._internalDelayActivity);
            metadata.AddImplementationVariable(this._count);
            metadata.AddImplementationVariable(this._nextDelayUntil);
            metadata.AddImplementationVariable(this._remainingTimeVariable);

            RuntimeArgument tmpArgument = new RuntimeArgument("IntervalInArgument", typeof(TimeSpan), ArgumentDirection.In, true);
            metadata.Bind(this.IntervalInArgument, tmpArgument);
            metadata.AddArgument(tmpArgument);

            // Check if Interval is initialized or not.
            if (this.Interval == TimeSpan.Zero)
            {
                // Cannot divide result by Zero.
                this.Cycles = new InArgument<int>(1);
            }
            else
            {
                // Same formula as the designer: total / interval + 1, truncating. Example: 1 h
                // total with a 15 min interval gives 5 cycles.
                int cycles = (int)(this.TotalRunTime.Ticks / this.Interval.Ticks + 1);
                this.Cycles = new InArgument<int>(cycles);
            }

            // Cycles must be bound to a runtime argument here, or Cycles.Get in the scheduling
            // methods cannot be evaluated.
            RuntimeArgument tmpArg = new RuntimeArgument("Cycles", typeof(int), ArgumentDirection.In, true);
            metadata.Bind(this.Cycles, tmpArg);
            metadata.AddArgument(tmpArg);

            base.CacheMetadata(metadata);
        }

        /// <summary>
        /// The starting point method of this activity.
        /// Schedules the first cycle of this.Activities; later cycles follow with a delay of this.Interval.
        /// </summary>
        /// <param name="context">The workflow native activity context.</param>
        protected override void Execute(NativeActivityContext context)
        {
            // The first body runs at once with no delay.
            ScheduleBody(context);
        }

        #endregion Activity overridden methods

        #region Normal cyclic methods

        /// <summary>
        /// First phase of a cyclic activity, this runs the child activities.
        /// Wait for those to complete and them run the delay activity then loop.
        /// </summary>
        /// <param name="context">The WF native activity context.</param>
        private void ScheduleBody(NativeActivityContext context)
        {
            // A workflow extension register by the host application to provide application services to this activity.
            ILogger Logger = context.GetExtension<ILogger>();

            // Get the number of completed loops.
            int done = this._count.Get(context);

            // Get the value of Cycles argument.
            // This method will evaluate an expression and cache the result.
            int scheduled = Cycles.Get(context);

            // Check that we are not already done looping.
            if (IsDoneLooping(done, scheduled) == true)
            {
                // Reached when Cycles is zero or less, or when every cycle has run; the activity
                // then completes without a callback.
                Logger?.Debug(string.Format("[{0}] ScheduleDelay done looping.", nameof(CycleLoopActivity)));
                return;
            }

            // Increment the loop/schedule/done counter.
            done += 1;
            // The counter is increased before the body runs, so done counts cycles started, not
            // cycles finished.
            this._count.Set(context, done);

            // Record the time we must sleep until if needing to delay.
            if (IsDoneLooping(done, scheduled) == false)
            {
                // No deadline is set for the last cycle, so after the final body no wait is
                // scheduled.
                DateTime sleepUntil = DateTime.Now.Add(this.Interval);
                this._nextDelayUntil.Set(context, sleepUntil);
            }

            // Note: Since we need to the OnBodyComplete method to have a reference to this Activity,
            //       we need to process it as a method instead of an anonymous delegate method.
            if (this._onBodyComplete == null)
            {
                this._onBodyComplete = new CompletionCallback(this.OnBodyComplete);
            }

            // Schedule the loops initial body.
            if (this.Activities != null)
            {
                context.Track(
                    new SmpCustomTrackingRecord(string.Format(
                        Properties.Resources.CycleLoopActivity_LogMessages_StaringCycle, done, scheduled),
                        TraceLevel.Info));
                // The body Sequence is scheduled even when it has no children, because Activities
                // is never null.
                context.ScheduleActivity(this._bodySequence, this._onBodyComplete);
            }
            else
            {
                Logger?.Debug(string.Format("[{0}] ScheduleBody body not defined so just delaying", nameof(CycleLoopActivity)));
                ScheduleDelay(context);
            }
        }

        /// <summary>
        /// Returns whether or not a Cycle has completed all of its iterations
        /// based on how many cycles have scheduled and how many have completed.
        /// </summary>
        /// <param name="done">Number of cycles that have completed.</param>
        /// <param name="scheduled">Number of cycles that have been scheduled.</param>
        /// <returns>A <see cref="bool"/> value indicating if cycle is finished.</returns>
        private bool IsDoneLooping(int done, int scheduled)
        {
            // Check if Cycles is <= the Loop count,
            if (done >= Convert.ToInt32(scheduled))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Second and schedule or continues to schedule delays to make it Cycle every Interval.
        /// </summary>
        /// <param name="context">The WF native activity context.</param>
        private void ScheduleDelay(NativeActivityContext context)
        {
            // A workflow extension register by the host application to provide application services to this activity.
            ILogger Logger = context.GetExtension<ILogger>();

            int done = this._count.Get(context);
            int scheduled = Cycles.Get(context);

            if (IsDoneLooping(done, scheduled) == true)
            {
                return;
            }

            // Note: Since we need to the OnDelayComplete method to have a reference to this Activity,
            //       we need to process it as a method instead of an anonymous delegate method.
            if (this._onDelayComplete == null)
            {
                this._onDelayComplete = new CompletionCallback(this.OnDelayComplete);
            }

            DateTime nextDelayUntil = this._nextDelayUntil.Get(context);
            // The remaining time is measured from the deadline set when the cycle started, so body
            // run time is subtracted from the wait. Example: a 10 s interval with a 3 s body waits
            // 7 s.
            TimeSpan delayRemaining = nextDelayUntil - DateTime.Now;
            Logger?.Debug(string.Format("[{0}] ScheduleDelay delay until {1}, remaining time {2}.", nameof(CycleLoopActivity), nextDelayUntil, delayRemaining));

            // Check if there is delay remaining.
            if (delayRemaining > TimeSpan.Zero)
            {
                // Cast TimeSpan to an int truncates decimal values to integer seconds. Ex: from 11.995 to 11.
                TimeSpan remainingDelayInt = TimeSpan.FromSeconds((int)delayRemaining.TotalSeconds);

                // Get the expected completion time of the delay.
                DateTime expectedCompletionTime = DateTime.Now + delayRemaining;

                context.Track(
                    new SmpCustomTrackingRecord(string.Format(
                        Properties.Resources.CycleLoopActivity_LogMessages_StartingCycleRemainingDelay, remainingDelayInt, expectedCompletionTime),
                        TraceLevel.Info));

                // The Delay's Duration reads this variable, so it must be set before the delay is
                // scheduled.
                this._remainingTimeVariable.Set(context, delayRemaining);

                // Schedule a delay.
                context.ScheduleActivity(this._internalDelayActivity, this._onDelayComplete);
            }
            else
            {
                // It took longer to finish the work then Interval so just don't delay if Interval was greater than zero.
                NotifyCycleNotDelaying(context);

                Logger?.Debug(string.Format("[{0}] ScheduleDelay no sleep go with next loop.", nameof(CycleLoopActivity)));
                // Overrun cycles start at once; a missed interval is not made up.
                ScheduleBody(context);
            }
        }

        private void NotifyCycleNotDelaying(NativeActivityContext context)
        {
            int done = this._count.Get(context);
            int scheduled = Cycles.Get(context);

            if (IsDoneLooping(done, scheduled) == false)
            {
                // The warning is skipped for a zero interval, where not waiting is expected.
                if (this.Interval > TimeSpan.Zero)
                {
                    context.Track(
                    new SmpCustomTrackingRecord(
                        Properties.Resources.CycleLoopActivity_LogMessages_WorkTookTooLong, TraceLevel.Warning));
                }
            }
        }

        /// <summary>
        /// The final phase of a normal cyclic activity execution.
        /// Test if it is time to run the body which runs delay then the body or just delay again.
        /// </summary>
        /// <param name="context">The WF native activity context.</param>
        /// <param name="completedInstance">The activity instance completed.</param>
        private void OnDelayComplete(NativeActivityContext context, ActivityInstance completedInstance)
        {
            if (context.IsCancellationRequested)
            {
                context.MarkCanceled();
                return;
            }

            context.GetExtension<ILogger>()?.Debug(string.Format("[{0}] OnDelayComplete.", nameof(CycleLoopActivity)));
            ScheduleBody(context);
        }

        private void OnBodyComplete(NativeActivityContext context, ActivityInstance completedInstance)
        {
            if (context.IsCancellationRequested)
            {
                context.MarkCanceled();
                return;
            }

            // This message says OnDelayComplete but is logged from the body callback.
            context.GetExtension<ILogger>()?.Debug(string.Format("[{0}] OnDelayComplete.", nameof(CycleLoopActivity)));

            // Get the date-time from when the sleep would be done once the next body is done.
            DateTime nextDelayUntil = this._nextDelayUntil.Get(context);

            // Check if now is passed the next body time, if not delay more.
            if (DateTime.Now >= nextDelayUntil)
            {
                // The deadline has already passed: the next body starts at once, and if cycles
                // remain a warning is tracked.
                NotifyCycleNotDelaying(context);
                ScheduleBody(context);
            }
            else
            {
                ScheduleDelay(context);
            }
        }

        #endregion Normal cyclic methods

        #region Activity Validation

        /// <summary>
        ///     Validates the Cycle activity
        ///     Checks that the Total Run Time is not less than the Cycle Interval Time to prevent endless looping
        ///     Checks that the Cycle Interval is not zero for non-zero Total Run Time to prevent a divide by zero
        /// </summary>
        /// <param name="env"></param>
        /// <returns></returns>
        protected override ValidationResult IsActivityValid(ActivityContext env)
        {
            // A total shorter than the interval is rejected here.
            if (TotalRunTime < Interval)
            {
                return new ValidationResult(false, "Total Run Time cannot be less than Cycle Interval Time");
            }

            // The only zero-interval case allowed is total == interval == 0, which runs a single
            // cycle.
            if ((TotalRunTime != Interval) &&
                (Interval == TimeSpan.Zero))
            {
                return new ValidationResult(false, "Cycle Interval cannot be zero for a non-zero Total Run Time");
            }

            return ValidationResult.ValidResult;
        }

        #endregion Activity Validation

        #region private members

        private readonly Sequence _bodySequence;

        /// <summary>
        /// Workflow Activity used to delay the workflow.
        /// </summary>
        private readonly Delay _internalDelayActivity;
        private readonly Variable<int> _count;

        /// <summary>
        /// Workflow variable used to request timed delays.
        /// </summary>
        private readonly Variable<TimeSpan> _remainingTimeVariable;
        private readonly Variable<DateTime> _nextDelayUntil;

        /// <summary>
        /// A callback method delegate to be registered when the child activities for the
        /// iteration are scheduled.
        /// </summary>
        private CompletionCallback _onBodyComplete;

        /// <summary>
        /// A callback method delegate to be register when the delay activity is scheduled.
        /// </summary>
        private CompletionCallback _onDelayComplete;

        #endregion private members
    }
}
