using System.Linq;

namespace GALRARIX.CommonComponents.ErrorHandling
{
   /// <summary>
   /// This interface corresponds to the exception that is elicted when SetLastError is called.
   /// The ErrorHandling component when exceptions are enabled will set the inner-exception with the
   /// last error set and continue to set the inner-exceptions all the way down to the root error.
   /// Thus, one can get the actual, topmost error from GetFirstError() or its equivalent, InnerException.
   /// </summary>
   public interface IComponentException
   {
      /// <summary>
      /// Expected to give the root error at the end of the chain.
      /// </summary>
      IComponentError GetFirstError();
      /// <summary>
      /// Expected to give the most recent error, the head of the chain.
      /// </summary>
      IComponentError GetLastError();
   }
}
