using System;

namespace BelleRo.CacheManager
{
    /// <summary>
    /// Event argument class for the CacheDataUpdate event; indicates whether the data change was
    /// initiated by a user or by an exception.
    /// </summary>
    public class CacheDataUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Contains the error exception describing the cause of the update if the data update
        /// was of the type EUpdateType.DataLoadError. Null, otherwise.
        /// </summary>
        public Exception Error { get; private set; }

        /// <summary>
        /// EUpdateType indicating the cause of the update.
        /// </summary>
        public EUpdateType UpdateType { get; private set; }

        /// <summary>
        /// Default constructor for the CacheDataUpdatedEventArgs instance, assumes that the data has been changed.
        /// </summary>
        public CacheDataUpdatedEventArgs()
        {
            // Error stays null for data changes.
            Error = null;
            UpdateType = EUpdateType.DataChange;
        }

        /// <summary>
        /// Constructor when passing the exception back to the invoker.
        /// </summary>
        /// <param name="ex">Exception resulting from loading failure</param>
        public CacheDataUpdatedEventArgs(Exception ex)
        {
            Error = ex;
            // This constructor always marks the update as a load error, whatever the exception.
            UpdateType = EUpdateType.DataLoadError;
        }
    }
}
