namespace SoftMaxPro.LMBPlugIn
{
  using System;
  using GALRARIX.CommonComponents;
  using GALRARIX.CommonComponents.ErrorHandling;

  /// <summary>
  /// Customer defined error for formatted errors
  /// </summary>
  public class FormattedError : ComponentError
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FormattedError"/> class.
    /// </summary>
    /// <param name="errorID">Id of error</param>
    /// <param name="args">any relevant args</param>
    /// <param name="ex">Exception if relevant</param>
    public FormattedError(Enum errorID, object[] args, Exception ex)
      : base(errorID, args, ex)
    {
    }

    /// <summary>Initializes a new instance of the <see cref="FormattedError"/> class.</summary>
    /// <param name="errorID">Id of error</param>
    /// <param name="args">any relevant args</param>
    public FormattedError(Enum errorID, object[] args)
      : this(errorID, args, null)
    {
    }

    /// <summary>Initializes a new instance of the <see cref="FormattedError"/> class.</summary>
    /// <param name="errorID">Id of error</param>
    /// <param name="ex">Exception if relevant</param>
    public FormattedError(Enum errorID, Exception ex)
      : base(errorID, ex)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FormattedError"/> class.
    /// </summary>
    /// <param name="errorID">Id of error</param>
    public FormattedError(Enum errorID)
      : base(errorID)
    {
    }
  }

  /// <summary>
  /// LmbErrorFormatting - used to setup the default error handling formatting for the LMB
  /// </summary>
  internal class ErrorFormatting
  {
    /// <summary>
    /// Default error
    /// </summary>
    private static readonly IComponentError s_defaultError = new ComponentError(unchecked((ErrorCommon)(-100)));

    /// <summary>
    /// Default Error Message
    /// </summary>
    private static readonly string s_defaultErrorMessage =
      EnumTools.EnumDisplayName(unchecked((ErrorCommon)(-100)));

    /// <summary>
    /// Formatting for the first error
    /// </summary>
    private static IErrorFormatInterface s_defaultFirstErrorFormatting;

    /// <summary>
    /// Formatting for the last error
    /// </summary>
    private static IErrorFormatInterface s_defaultLastErrorFormatting;

    /// <summary>
    /// Gets or sets the default first error formatting
    /// </summary>
    public static IErrorFormatInterface DefaultFirstErrorFormatting
    {
      get
      {
        return s_defaultFirstErrorFormatting ?? LMBErrorFormat.DefaultErrorFormatting;
      }

      set
      {
        s_defaultFirstErrorFormatting = value;
      }
    }

    /// <summary>
    /// Gets or sets the default last error formatting
    /// </summary>
    public static IErrorFormatInterface DefaultLastErrorFormatting
    {
      get
      {
        return s_defaultLastErrorFormatting ?? LMBLastErrorFormat.DefaultErrorFormatting;
      }

      set
      {
        s_defaultLastErrorFormatting = value;
      }
    }

    /// <summary>
    /// Returns the description of the first error and the last error.
    /// </summary>
    /// <param name="errorIn">The error.</param>
    /// <returns>
    /// Description of the first error and the last error.
    /// </returns>
    public static string GetFirstAndLastErrorDescription(IComponentError errorIn)
    {
      // The getters are read here, not the fields, so a null field falls back to the LMB first or
      // last error format.
      IErrorFormatInterface formattingFirstError = DefaultFirstErrorFormatting;
      IErrorFormatInterface formattingLastError = DefaultLastErrorFormatting;

      // A null error is replaced by the shared default error, so the method never dereferences
      // null and still returns text.
      IComponentError error = errorIn ?? s_defaultError;
      string errorDesc;
      // The chain is walked from error.LastError rather than from error itself, so a single error
      // with no inner error takes the else branch and is described once.
      IComponentError firstError = GetOriginalError(error.LastError);
      if (firstError != null)
      {
        string errorFirst = ErrorManager.GetErrorDescription(firstError, true, formattingFirstError);
        // The outer error is formatted without exception text and with the last-error format,
        // while the innermost error carries the exception detail.
        errorDesc = ErrorManager.GetErrorDescription(error, false, formattingLastError);
        if (!string.IsNullOrEmpty(errorFirst))
        {
          // The outer description comes first and the root cause follows after a blank line; an
          // empty root-cause text adds no trailing separator.
          errorDesc = errorDesc + "\r\n\r\n" + errorFirst;
        }
      }
      else
      {
        errorDesc = ErrorManager.GetErrorDescription(error, true, formattingFirstError);
      }

      // ErrorManager may return null, in which case the display name of the default error code is
      // used.
      return errorDesc ?? s_defaultErrorMessage;
    }

    /// <summary>
    /// Returns the description of the first error and the last error.
    /// </summary>
    /// <param name="errorIn">The error.</param>
    /// <param name="formattingFirstError">The formatting first error.</param>
    /// <param name="formattingLastError">The formatting last error.</param>
    /// <returns>
    /// Description of the first error and the last error.
    /// </returns>
    public static string GetFirstAndLastErrorDescription(IComponentError errorIn, IErrorFormatInterface formattingFirstError, IErrorFormatInterface formattingLastError)
    {
      // This overload uses the caller's formats as given and never falls back to the defaults, so
      // a null format is passed straight to ErrorManager.
      IComponentError error = errorIn ?? s_defaultError;
      string errorDesc;
      IComponentError firstError = GetOriginalError(error.LastError);
      if (firstError != null)
      {
        string errorFirst = ErrorManager.GetErrorDescription(firstError, true, formattingFirstError);
        errorDesc = ErrorManager.GetErrorDescription(error, false, formattingLastError);
        if (!string.IsNullOrEmpty(errorFirst))
        {
          errorDesc = errorDesc + "\r\n\r\n" + errorFirst;
        }
      }
      else
      {
        errorDesc = ErrorManager.GetErrorDescription(error, true, formattingFirstError);
      }

      return errorDesc ?? s_defaultErrorMessage;
    }

    /// <summary>
    /// Gets the original error.
    /// </summary>
    /// <param name="error">The error.</param>
    /// <returns>Last error</returns>
    public static IComponentError GetOriginalError(IComponentError error)
    {
      // Recursion follows LastError links until one is null; a chain that loops back on itself
      // would never end.
      if (error == null)
      {
        return null;
      }

      if (error.LastError == null)
      {
        return error;
      }

      return GetOriginalError(error.LastError);
    }
  }
}
