using System;
using System.Collections.Generic;

namespace BelleRo.Utilities.BaseTypes {

   /// <summary>
   /// Common interface for error reporters.
   /// </summary>
   [CLSCompliant(true)]
   public interface IExceptionReporter {

      /// <summary>
      /// Get or set whether the reporter should publish lots of detail or not.
      /// </summary>
      bool VerboseMode {
         // This only controls how much detail is published. Which exceptions get logged is set per
         // status through SetHandlingOptions.
         get;
         set;
         }

      /// <summary>
      /// Reset all settings.
      /// </summary>
      void ResetSettings();

      /// <summary>
      /// Handle an exception.
      /// </summary>
      ///
      /// <param name="ex">The exception being handled.</param>
      /// <param name="status">The status of the exception.</param>
      void HandleException(Exception ex, ExceptionStatus status);

      /// <summary>
      /// Set error handling.
      /// </summary>
      ///
      /// <param name="status">The status to set handling options for.</param>
      /// <param name="options">The new options.</param>
      void SetHandlingOptions(ExceptionStatus status, ExceptionHandlingOptions options);

      /// <summary>
      /// Get the current error handling settings.
      /// </summary>
      Dictionary<ExceptionStatus, ExceptionHandlingOptions> Settings {
         // There is one entry per status, and each value is a flags combination. For example,
         // LogAsError | LogAsDebug is 3, and None means no action.
         get;
         }
      }
   }
