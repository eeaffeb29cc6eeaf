namespace GALRARIX.ImageProcessingServer
{
    /// <summary>
    /// Texts used by DefaultErrorFormat to build the error messages sent to automation clients.
    /// </summary>
    internal static class UserStrings
    {
        /// <summary>
        /// {0} error text, {1} component ID, {2} error ID.
        /// </summary>
        internal const string DefaultErrorFormat = "{0} ({1} {2})";

        /// <summary>
        /// {0} exception message; appended after the error text.
        /// </summary>
        internal const string ExceptionFormatString = " Exception: {0}";

        internal const string UnhandledErrorMsg = "Unhandled error.";
    }
}
