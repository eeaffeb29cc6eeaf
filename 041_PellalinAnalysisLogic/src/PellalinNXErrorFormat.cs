/*
 * Turns a component error and an optional registered error into a message string, optionally
 * followed by the exception text; one shared instance is exposed for default use.
 */
using System;
using System.Globalization;
using GALRARIX.CommonComponents.ErrorHandling;

namespace Pellalin.Analysis.Logic
{
    /// <summary>
    /// The default implementation to a custom error formatter
    /// </summary>
    internal class PellalinNXErrorFormat : IErrorFormatInterface
    {
        private static readonly IErrorFormatInterface s_defaultErrorFormatting = new PellalinNXErrorFormat();
        internal static IErrorFormatInterface DefaultErrorFormatting
        {
            get
            {
                return PellalinNXErrorFormat.s_defaultErrorFormatting;
            }
        }

        public string FormatError(IComponentError error, IRegisteredError registeredError, bool includeException)
        {
            string errorMsg = _ExtractErrorText(error, registeredError);
            // Exception text is added only on request, and only if the error carries an exception.
            if (includeException)
            {
                errorMsg = _ExtractExceptionText(error.ErrorException, errorMsg);
            }
            return errorMsg;
        }

        private static string _ExtractExceptionText(Exception error, string errorMsg)
        {
            if (error == null)
            {
                return errorMsg;
            }

            // The exception message is formatted and appended to any existing text, or returned
            // alone when that text is empty.
            string exceptionFormat = string.Format(CultureInfo.CurrentCulture, UserStrings.PellalinNXDefaultErrorArgsFormat, error.Message);
            if (!string.IsNullOrEmpty(errorMsg))
            {
                errorMsg += exceptionFormat;
                return errorMsg;
            }
            return exceptionFormat;
        }

        private static string _ExtractErrorText(IComponentError error, IRegisteredError registeredError)
        {
            string errorMsg = string.Empty;
            if (error != null)
            {
                // In case there is no registered error or in case the registed error is for a different component
                if (registeredError == null || registeredError.ComponentID != error.ComponentID)
                {
                    // With no registered error, or one for another component, the generic format
                    // is filled from the exception message (or the format string itself), the
                    // component ID and the error ID, and the error args are not applied.
                    errorMsg = string.Format(CultureInfo.CurrentCulture, UserStrings.PellalinNXDefaultErrorFormat,
                        error.ErrorException == null ? UserStrings.PellalinNXDefaultErrorFormat : error.ErrorException.Message,
                            error.ComponentID, error.ErrorID);
                    return errorMsg;
                }
            }
            
            // Reached when the registered error matches or no component error was given; with
            // neither error present the result stays an empty string.
            if (registeredError != null)
            {
                errorMsg = string.Format(CultureInfo.CurrentCulture, UserStrings.PellalinNXDefaultErrorArgsFormat,
                    registeredError.ErrorText, registeredError.ComponentID, registeredError.ErrorID);
            }

            // Error args then fill placeholders that the registered text left in the formatted
            // message.
            if (error != null && error.ErrorArgs != null)
            {
                return string.Format(CultureInfo.CurrentCulture, errorMsg, error.ErrorArgs);
            }

            return errorMsg;
        }
    }
}
