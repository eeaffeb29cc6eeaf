using System;

namespace BelleRo.Utilities.BaseTypes {

   /// <summary>
   /// An interface for disposable objects that may be automatically disposed.
   /// </summary>
   /// <remarks>
   /// <para>This interface is for objects that may be used in asynchronous contexts 
   /// and, thus, cannot use the normal using(){...} mechanism to be disposed.</para>
   /// </remarks>
   public interface IAutoDisposable : IDisposable {

      /// <summary>
      /// Request that this object NOT get disposed by its manager.
      /// </summary>
      void Hold();

      /// <summary>
      /// Inform the manager that this object is no longer needed.
      /// </summary>
      void Release();

      /// <summary>
      /// Get a value indicating whether this object has been released.
      /// </summary>
      bool IsReleased {
         // This is true once Release has been called. Hold asks the manager not to dispose the
         // object, so disposal is not tied to a using block.
         get;
         }
      }
   }
