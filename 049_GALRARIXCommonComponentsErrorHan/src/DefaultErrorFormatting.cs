/*
 * Builds the default message text: the registered component, code and text, followed by the
 * exception message when requested.
 */
using System;

namespace GALRARIX.CommonComponents.ErrorHandling
{
    /// <summary>
    /// ErrorCode shows up as an int 
    /// </summary>
    class DefaultErrorFormatting : IErrorFormatInterface
    {
        /// <summary>
        /// Example: component Core, code -11 and text "Cannot create or open file {0}." with args
        /// {"a.txt"} give "Core -11\r\nError: Cannot create or open file a.txt.\r\n".
        /// </summary>
        const string c_errorFormatNoArgs = "{0} {1}\r\nError: {2}\r\n";
        const string c_exceptionArgs = "{0}";

        /// <summary>
        /// Returns null when no exception is included and there is either no registered error or
        /// one whose component differs.
        /// </summary>
        public string FormatError(IComponentError error, IRegisteredError registeredError, Boolean includeException)
        {
            String errorMsg = null;

            if (registeredError != null)
            {
                errorMsg = ExtractErrorText(error, registeredError);
            }
            if (includeException)
            {
                errorMsg = ExtractExceptionText(error.ErrorException, errorMsg);
            }

            return errorMsg;
        }

        private static String ExtractExceptionText(Exception error, String errorMsg)
        {
            if(error is null)
            { 
                return errorMsg;
            }
            String exceptionMsg = String.Format(c_exceptionArgs, error.Message);
            if(errorMsg != null)
            {
                // The exception message is appended with no separator; the registered text already
                // ends in a line break.
                errorMsg += exceptionMsg;
                return errorMsg;
            }
            return exceptionMsg;
        }

        private static String ExtractErrorText(IComponentError error, IRegisteredError registeredError)
        {
            // This is an exact, case-sensitive comparison, while ErrorList lookup ignores case, so
            // a case mismatch yields no registered text.
            if (registeredError.ComponentID != error.ComponentID)
            {
                return null;
            }

            String errorFormat = String.Format(c_errorFormatNoArgs, registeredError.ComponentID, registeredError.ErrorID, registeredError.ErrorText);

            if (error.ErrorArgs is null)
            {
                return errorFormat;
            }
                
            // The second Format fills the placeholders in the registered text with ErrorArgs.
            return String.Format(errorFormat, error.ErrorArgs);
        }
    }
}
