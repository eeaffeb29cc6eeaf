using GALRARIX.GxPInterface;
using System;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
    /// <summary>
    /// DatabaseWebClientException
    /// </summary>
    public class DatabaseWebClientException : Exception
    {

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="errorType">errorType</param>
        /// <param name="uri">uri</param>
        public DatabaseWebClientException(string message, DatabaseWebClientErrorType errorType, Uri uri)
            : base(message)
        {
            // Keeps the error category and the request address so callers can report which call
            // failed and why.
            this.ErrorType = errorType;
            this.Uri = uri;

        }

        /// <summary>
        /// Creates new instance of the DatabaseWebClientException class
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="uri">uri</param>
        public DatabaseWebClientException(string message, Uri uri)
            : base(message)
        {
            // Without an explicit category the error is treated as a general error.
            this.ErrorType = DatabaseWebClientErrorType.GeneralError;
            this.Uri = uri;

        }
        #endregion

        public DatabaseWebClientErrorType ErrorType { get; private set; }
        public Uri Uri { get; private set; }

    }
}
