using System;

namespace GALRARIX.CommonComponents.ErrorHandling
{
   /// <summary>
   /// Handlers receive the error passed to SetLastError, after it has been stored.
   /// </summary>
   public delegate void ErrorEvent(Object sender, IComponentError error);

   public interface IErrorHandling
   {
      /// <summary>
      /// This property will set or get the ErrorHandling.LastError property. Authors may expose this property
      /// to client code or subclass ErrorHandling and provide alternate access to the MostRecentError.
      /// </summary>
      IComponentError LastError { get; set; }

      /// <summary>
      /// This event is raised when an error is set.
      /// </summary>
      event ErrorEvent OnError;

      /// <summary>
      /// This method registers that an error has occurred. It stores the error so that client
      /// code can interrogate the error. it also raises an error event so that client code
      /// can invoke methods as a result of the error.
      /// </summary>
      /// <param name="eError">The error struct that identifies the error that has occurred.</param>
      /// <returns>It always returns 0 to allow for chained error methods in client code.</returns>
      int SetLastError(IComponentError eError);

      /// <summary>
      /// This method returns the last error identified by GALRARIX.CommonComponents.ErrorHandling.LastError.
      /// </summary>
      /// <returns>Returns LastError propogated.</returns>
      int GetLastError();

      /// <summary>
      /// This property controls whether or not SetLastError() will throw an exception.
      /// Defaults to not throwing exceptions. If set to true, SetLastError() will throw
      /// an ComponentException whose innerexceptions will describe the chain of errors
      /// that were set.
      /// </summary>
      bool IsThrowException { get; set; }
   }
}
