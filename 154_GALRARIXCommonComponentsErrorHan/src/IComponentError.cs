using System;
namespace GALRARIX.CommonComponents.ErrorHandling
{
   /// <summary>
   /// This interface defines an error that is returned by so that one can interrogate
   /// an ErrorHandling object instance.
   /// 
   /// Component writers can implement this interface if they wish but component
   /// users do not have to use it at all. It simply provides the means whereby component user code
   /// can obtain information about the last or error history in general.
   /// </summary>
   public interface IComponentError
   {
      /// <summary>
      /// The component's unique ID.
      /// </summary>
      string ComponentID { get; }

      /// <summary>
      /// The Error Arguments were passed as substitution parameters for the error format.
      /// </summary>
      object[] ErrorArgs { get; }

      /// <summary>
      /// The last error that this error resulted in.
      /// </summary>
      IComponentError LastError { get; }

      /// <summary>
      /// The first error that started this error.
      /// </summary>
      IComponentError FirstError { get; }

      /// <summary>
      /// If the error was because of an exception, it is stored here.
      /// If this component's error is a result of another component's error, then
      /// that component's exception is stored here.
      /// </summary>
      Exception ErrorException { get; }

      /// <summary>
      /// The error ID.
      /// </summary>
      int ErrorID { get; }
   };
}
