namespace SoftMaxPro.LMBPlugIn
{
  using System.Globalization;
  using GALRARIX.CommonComponents.ErrorHandling;
  using SoftMaxPro.LMBPlugIn.Properties;

  /// <summary>
  /// Default error handling formatting for the Analysis Logic Binder.
  /// </summary>
  internal class LMBFormattedErrorFormat : IErrorFormatInterface
  {
    /// <summary>
    /// One shared instance serves every caller; the class holds no state, so sharing is harmless to
    /// its output.
    /// </summary>
    private static IErrorFormatInterface s_defaultErrorFormatting = new LMBFormattedErrorFormat();

    /// <summary>
    /// Gets the default error formatting.
    /// </summary>
    /// <value>The default error formatting.</value>
    internal static IErrorFormatInterface DefaultErrorFormatting
    {
      get { return s_defaultErrorFormatting; }
    }

    /// <summary>
    /// Formats the error.
    /// </summary>
    /// <param name="error">The error.</param>
    /// <param name="registeredError">The registered error.</param>
    /// <param name="includeException">if set to <c>true</c> [include exception].</param>
    /// <returns>A string with the formatted error</returns>
    public string FormatError(IComponentError error, IRegisteredError registeredError, bool includeException)
    {
      // includeException is ignored, so exception text appears only through the mismatch branch
      // below.
      return ExtractErrorText(error, registeredError);
    }


    /// <summary>
    /// Create the Error text from the errors
    /// </summary>
    /// <param name="error">Error to be used to format</param>
    /// <param name="registeredError">A registered error</param>
    /// <returns>formatted error text</returns>
    private static string ExtractErrorText(IComponentError error, IRegisteredError registeredError)
    {
      string errorText = string.Empty;

      if (error != null)
      {
        // With no registered entry, or one from another component, the text is built from the
        // exception message or the unhandled-error text, and ErrorArgs are never applied.
        if (registeredError == null || registeredError.ComponentID != error.ComponentID)
        {
          // registerErrorID mismatch indicates docking entry not provided
          // appropriate format now is to report the exception, if present, otherwise, the ComponentError ID
          errorText = string.Format(
            CultureInfo.CurrentCulture,
            Resources.LMBLastErrorFormat,
            error.ErrorException != null ? error.ErrorException.Message : Resources.LMBUnhandledError,
            error.ComponentID,
            error.ErrorID);
          return errorText;
        }
      }

      if (registeredError != null)
      {
        // The registered text itself is the format string, so its placeholders are filled from
        // ErrorArgs.
        errorText = registeredError.ErrorText;
      }

      if (error == null || error.ErrorArgs == null)
      {
        return errorText;
      }

      // ErrorArgs fills placeholders in errorText; a placeholder index beyond the number of args
      // makes string.Format throw FormatException.
      return string.Format(CultureInfo.CurrentCulture, errorText, error.ErrorArgs);
    }
  }

  /// <summary>
  /// Default error handling formatting for the Analysis Logic Binder.
  /// </summary>
  internal class LMBLastErrorFormat : IErrorFormatInterface
  {
    private static IErrorFormatInterface s_defaultErrorFormatting = new LMBLastErrorFormat();

    /// <summary>
    /// Gets the default error formatting.
    /// </summary>
    /// <value>The default error formatting.</value>
    internal static IErrorFormatInterface DefaultErrorFormatting
    {
      get { return s_defaultErrorFormatting; }
    }

    /// <summary>
    /// Formats the error.
    /// </summary>
    /// <param name="error">The error.</param>
    /// <param name="registeredError">The registered error.</param>
    /// <param name="includeException">if set to <c>true</c> [include exception].</param>
    /// <returns>A string with the formatted error</returns>
    public string FormatError(IComponentError error, IRegisteredError registeredError, bool includeException)
    {
      // FormattedError instances are delegated so their registered text is treated as a raw format
      // string.
      if (error is FormattedError)
      {
        return LMBFormattedErrorFormat.DefaultErrorFormatting.FormatError(error, registeredError, includeException);
      }
      return ExtractErrorText(error, registeredError);
    }

    /// <summary>
    /// Create the Error text from the errors
    /// </summary>
    /// <param name="error">Error to be used to format</param>
    /// <param name="registeredError">A registered error</param>
    /// <returns>formatted error text</returns>
    private static string ExtractErrorText(IComponentError error, IRegisteredError registeredError)
    {
      string errorText = string.Empty;

      if (error != null)
      {
        if (registeredError == null || registeredError.ComponentID != error.ComponentID)
        {
          // registerErrorID mismatch indicates docking entry not provided
          // appropriate format now is to report the exception, if present, otherwise, the ComponentError ID
          errorText = string.Format(
            CultureInfo.CurrentCulture,
            Resources.LMBLastErrorFormat,
            error.ErrorException != null ? error.ErrorException.Message : Resources.LMBUnhandledError,
            error.ComponentID,
            error.ErrorID);
          return errorText;
        }
      }

      if (registeredError != null)
      {
        // The registered text is wrapped in LMBLastErrorFormat first, then ErrorArgs are applied
        // to the combined string, so any braces in that resource are also read as placeholders.
        errorText = string.Format(
          CultureInfo.CurrentCulture,
          Resources.LMBLastErrorFormat,
          registeredError.ErrorText,
          registeredError.ComponentID,
          registeredError.ErrorID);
      }

      if (error == null || error.ErrorArgs == null)
      {
        return errorText;
      }

      return string.Format(CultureInfo.CurrentCulture, errorText, error.ErrorArgs);
    }
  }

  /// <summary>
  /// Default error handling formatting for the Analysis Logic Binder.
  /// </summary>
  internal class LMBErrorFormat : IErrorFormatInterface
  {
    private static IErrorFormatInterface s_defaultErrorFormatting = new LMBErrorFormat();

    /// <summary>
    /// Gets the default error formatting.
    /// </summary>
    /// <value>The default error formatting.</value>
    internal static IErrorFormatInterface DefaultErrorFormatting
    {
      get { return s_defaultErrorFormatting; }
    }

    /// <summary>
    /// Formats the error.
    /// </summary>
    /// <param name="error">The error.</param>
    /// <param name="registeredError">The registered error.</param>
    /// <param name="includeException">if set to <c>true</c> [include exception].</param>
    /// <returns>A string with the formatted error</returns>
    public string FormatError(IComponentError error, IRegisteredError registeredError, bool includeException)
    {
      // Same delegation as the last-error format, which also means FormattedError never gets
      // exception text appended here.
      if (error is FormattedError)
      {
        return LMBFormattedErrorFormat.DefaultErrorFormatting.FormatError(error, registeredError, includeException);
      }
      
      string sError = ExtractErrorText(error, registeredError);
      // Exception text is added only when requested and the error exists; a null error returns
      // just the extracted text.
      return includeException && error != null ? ExtractExceptionText(error.ErrorException, sError) : sError;
    }

    /// <summary>
    /// Creates the error text from the exception.
    /// </summary>
    /// <param name="error">Error with the exception to format</param>
    /// <param name="errorMsg">current error message to extend</param>
    /// <returns>message string</returns>
    private static string ExtractExceptionText(System.Exception error, string errorMsg)
    {
      if (error == null)
      {
        return errorMsg;
      }

      string exceptionText = string.Format(CultureInfo.CurrentCulture, Resources.LMBExceptionFormat, error.Message);

      // With an empty message the exception text stands alone instead of being appended.
      if (!string.IsNullOrEmpty(errorMsg))
      {
        errorMsg += exceptionText;
        return errorMsg;
      }
      return exceptionText;
    }

    /// <summary>
    /// Create the Error text from the errors
    /// </summary>
    /// <param name="error">Error to be used to format</param>
    /// <param name="registeredError">A registered error</param>
    /// <returns>formatted error text</returns>
    private static string ExtractErrorText(IComponentError error, IRegisteredError registeredError)
    {
      string errorText = string.Empty;

      if (error != null)
      {
        // Unlike the last-error format, this picks the exception message or the unhandled text
        // first, but the resulting string is the same template filled the same way.
        if (registeredError == null || registeredError.ComponentID != error.ComponentID)
        {
          // registerErrorID mismatch indicates docking entry not provided
          // appropriate format now is to report the exception, if present, otherwise, the ComponentError ID
          if (error.ErrorException != null)
          {
            errorText = string.Format(
              CultureInfo.CurrentCulture,
              Resources.LMBErrorFormat,
              error.ErrorException.Message,
              error.ComponentID,
              error.ErrorID);
          }
          else
          {
            errorText = string.Format(
              CultureInfo.CurrentCulture,
              Resources.LMBErrorFormat,
              Resources.LMBUnhandledError,
              error.ComponentID,
              error.ErrorID);
          }
          return errorText;
        }
      }

      if (registeredError != null)
      {
        errorText = string.Format(
          CultureInfo.CurrentCulture,
          Resources.LMBErrorFormat,
          registeredError.ErrorText,
          registeredError.ComponentID,
          registeredError.ErrorID);
      }

      if (error == null || error.ErrorArgs == null)
      {
        return errorText;
      }

      // As in the other formats, ErrorArgs are applied after LMBErrorFormat wraps the registered
      // text, so the resource's own braces take part in this second format.
      return string.Format(CultureInfo.CurrentCulture, errorText, error.ErrorArgs);
    }
  }
}
