using System;

namespace GALRARIX.CommonComponents.ErrorHandling
{
   /// <summary>
   /// This class provides a default error formatting so IErrorFormatInterface does not
   /// need to be implemented by subclasses which simply need to construct
   /// error strings in a simple {[exception]: id : msg [args] } format.
   /// </summary>
   class DefaultErrorFormatting : IErrorFormatInterface
   {
      /// <summary>
      /// The registered text is inserted as the third argument here and the result is formatted
      /// again with the error's arguments, so its placeholders are filled in that second pass.
      /// </summary>
      private const string c_errorFormatNoArgs = "{0} {1}\r\nError: {2}\r\n";
      private const string c_exceptionArgs = "{0}";

      /// <summary>
      /// Returns null when there is no matching registered error and no exception text is requested
      /// or available.
      /// </summary>
      public string FormatError(IComponentError error, IRegisteredError registeredError, bool includeException)
      {
         string str = null;

         if (registeredError != null)
         {
            str = ExtractErrorText(error, registeredError);
         }

         if (includeException)
         {
            // The exception message is appended directly after the registered text, which already
            // ends with a line break.
            str = ExtractExceptionText(error.ErrorException, str);
         }

         return str;
      }

      string ExtractExceptionText(Exception error, string errorMsg)
      {
         if (error == null)
         {
            return errorMsg;
         }

         String exceptionMsg = String.Format(c_exceptionArgs, error.Message);

         if (errorMsg != null)
         {
            errorMsg += exceptionMsg;
            return errorMsg;
         }
         
         return exceptionMsg;
      }

      string ExtractErrorText(IComponentError error, IRegisteredError registeredError)
      {
         // A registered error from another component is ignored, so the result is null rather than
         // mismatched text.
         if (registeredError.ComponentID != error.ComponentID)
         {
            return null;
         }

         String errorString = String.Format(c_errorFormatNoArgs, registeredError.ComponentID, registeredError.ErrorID, registeredError.ErrorText);

         if (error.ErrorArgs == null)
         {
            return (errorString);
         }

         // Braces from the component ID or the text itself are parsed in this second pass, and a
         // placeholder beyond the supplied arguments throws FormatException.
         return (String.Format(errorString, error.ErrorArgs));
      }
   }
}
