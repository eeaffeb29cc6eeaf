using System;
using System.Threading;

namespace BelleRo.Utilities.BaseTypes {

   /// <summary>
   /// Event data that disposes itself once the last hold on it is released. It starts with no
   /// holds: the raiser holds it around raising the event, and each handler that keeps it past its
   /// return takes a hold of its own.
   /// </summary>
   public abstract class AutoDisposableEventArgs : EventArgs, IAutoDisposable {

      private int _holdCount;

      public void Hold() {
         Interlocked.Increment(ref _holdCount);
      }

      public void Release() {
         if (Interlocked.Decrement(ref _holdCount) == 0) {
            Dispose();
         }
      }

      public bool IsReleased {
         get { return _holdCount <= 0; }
      }

      public void Dispose() {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      protected abstract void Dispose(bool isDisposing);
   }
}
