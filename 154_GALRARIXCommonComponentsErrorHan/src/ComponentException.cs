using System;

namespace GALRARIX.CommonComponents.ErrorHandling
{
   /// <summary>
   /// This class allows client code to get at the error information
   /// and was implemented to accomodate thrid-party clients who
   /// do not subscribe to the notion of standard errors or an IErrorHandling
   /// interface or the use of common error codes. It uses the topmost error as
   /// the component exception and the lower errors as inner-exceptions so that the
   /// information is not "lost" when a higher-in-the-food-chain (lower-level?) error
   /// originates errors for multiple, lower-in-the-food-chain (higher-level) errors.
   /// </summary>
   public class ComponentException : Exception, IComponentException
   {
      IComponentError componentError;

      public ComponentException(IComponentError error)
      {
         componentError = error;
      }

      public IComponentError GetLastError()
      {
         return componentError;
      }

      /// <summary>
      /// Walks LastError links until one is null and returns that final error, which GetFirstError
      /// reports as the first error.
      /// </summary>
      private IComponentError GetLastError(IComponentError error)
      {
         if (error.LastError == null)
         {
            return error;
         }

         return (GetLastError(error.LastError));
      }

      /// <summary>
      /// Returns null when no error is held; otherwise follows the chain from the held error.
      /// </summary>
      public IComponentError GetFirstError()
      {
         if (componentError == null)
         {
            return (null);
         }

         return (GetLastError(componentError));
      }
   }
}
