using System;

namespace BelleRo.Utilities.BaseTypes {

   /// <summary>
   /// Options for handling exceptions. Generally used to tell an IExceptionReporter what to do.
   /// </summary>
   [CLSCompliant(true)]
   [Flags]
   public enum ExceptionHandlingOptions {

      /// <summary>
      /// No action.
      /// </summary>
      None = 0,

      /// <summary>
      /// Record an exception as an error.
      /// </summary>
      LogAsError = 1,

      /// <summary>
      /// Record the exception as a debug message.
      /// </summary>
      LogAsDebug = 2,

      /// <summary>
      /// Record the exception as an error where it is thrown.
      /// </summary>
      LogErrorWhenThrown = 4,

      /// <summary>
      /// Record the exception in the common log as a debug message.
      /// </summary>
      ConsolidatedLog = 8
      }
   }
