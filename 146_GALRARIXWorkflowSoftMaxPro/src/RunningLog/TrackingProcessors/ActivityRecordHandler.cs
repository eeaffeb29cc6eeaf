namespace GALRARIX.Workflow.SoftMaxPro.RunningLog.TrackingProcessors
{
    using System.Activities.Tracking;

    /// <summary>
    /// Holds the values of the State property of an ActivityStateRecord
    /// (ActivityRecord.ExecutingStateValue, ActivityRecord.ClosedStateValue or ActivityRecord.CanceledStateValue)
    /// that are used while processing tracking events during the workflow running.
    /// </summary>
    internal static class ActivityRecord
    {
        #region Public static fields

        /// <summary>
        /// This is the value of the ActivityStateRecord instance property State when the activity
        /// Is executing
        /// </summary>
        public const string ExecutingStateValue = "Executing";

        /// <summary>
        /// This is the value of the ActivityStateRecord instance property State when the activity
        /// was running but was canceled
        /// </summary>
        public const string CanceledStateValue = "Canceled";

        /// <summary>
        /// This is the value of the ActivityStateRecord instance property State when the activity
        /// has finished and was closed.
        /// </summary>
        public const string ClosedStateValue = "Closed";
        #endregion Public static fields
    }

    /// <summary>
    /// Processor of activity records during tracking
    /// </summary>
    internal interface IActivityTrackingProcessor
    {
        #region Public properties

        /// <summary>
        /// Gets the name of the activity type handled by this processor.
        /// </summary>
        string ActivityTypeName { get; }

        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Returns a string that aims to give the user a meaningful message indicating
        /// Event name and how values changed during workflow running.
        /// </summary>
        /// <param name="record">This object contains the activity event information.</param>
        /// <returns>Message describing the event</returns>
        string GetMessage(ActivityStateRecord record);

        /// <summary>
        /// Returns a string that aims to give the user a meaningful activity instance or variable
        /// name; so that he knows what image, variable or activity has to related to the event
        /// being tracked especially when there are several instances for a same activity in
        /// the workflow.
        /// </summary>
        /// <param name="record">This object contains the activity event information.</param>
        /// <returns>Name of the activity.</returns>
        string GetActivityName(ActivityStateRecord record);

        #endregion Public methods
    }
}
