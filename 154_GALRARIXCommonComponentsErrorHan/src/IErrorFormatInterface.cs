using System;
namespace GALRARIX.CommonComponents.ErrorHandling
{
   /// <summary>
   /// Implementations may return null when neither registered text nor exception text applies.
   /// </summary>
   public interface IErrorFormatInterface
   {
      /// <summary>
      /// This method is called to obtain a string version of a component error with
      /// an optional system exception added. The exception is used to create generic
      /// strings when Component Errors are Created from Exceptions.
      /// </summary>
      String FormatError(IComponentError error, IRegisteredError registeredError, Boolean includeException);
   }
}
