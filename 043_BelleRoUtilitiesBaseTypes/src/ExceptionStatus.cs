using System;

namespace BelleRo.Utilities.BaseTypes {

   /// <summary>
   /// Indicates the type of operation occuring with an exception.
   /// </summary>
   [CLSCompliant(true)]
   public enum ExceptionStatus {

      /// <summary>
      /// Indicates the exception is being handled.
      /// </summary>
      Handled = 0,

      /// <summary>
      /// Indicates the exception is being rethrown.
      /// </summary>
      Rethrown,

      /// <summary>
      /// Indicates the exception is being wrapped in another exception.
      /// </summary>
      Wrapped,

      /// <summary>
      /// Indicates the exception is being sent out towards the workflow runtime.
      /// </summary>
      Workflow,

      /// <summary>
      /// Indicates the exception is being directly passed to a method or property caller.
      /// </summary>
      Passed
      }
   }
