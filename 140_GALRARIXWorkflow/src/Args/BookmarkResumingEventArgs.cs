using System;

namespace GALRARIX.Workflow.Args
{
    /// <summary>
    /// Raised by a bookmark observer when its bookmark may be resumed; ObservationException is
    /// set when the observation failed.
    /// </summary>
    public class BookmarkResumingEventArgs : EventArgs
    {
        public BookmarkResumingEventArgs(string bookmarkName, Exception observationException, object resumeObject = null)
        {
            BookmarkName = bookmarkName;
            ObservationException = observationException;
            ResumeObject = resumeObject;
        }

        public string BookmarkName { get; private set; }

        public Exception ObservationException { get; private set; }

        /// <summary>
        /// The value passed to the workflow when the bookmark is resumed.
        /// </summary>
        public object ResumeObject { get; private set; }
    }
}
