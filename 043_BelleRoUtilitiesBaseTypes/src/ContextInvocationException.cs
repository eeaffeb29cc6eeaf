using System;

namespace BelleRo.Utilities.BaseTypes {

   /// <summary>
   /// Thrown by AppContext when a method it called in the application context failed. The
   /// failure is the inner exception.
   /// </summary>
   [CLSCompliant(true)]
   [Serializable]
   public class ContextInvocationException : Exception {

      /// <summary>
      /// Create the exception.
      /// </summary>
      ///
      /// <param name="message">The message.</param>
      /// <param name="innerException">The failure of the called method.</param>
      public ContextInvocationException(string message, Exception innerException) : base(message, innerException) {
         }
      }
   }
