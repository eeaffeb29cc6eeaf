/*
 * Generic change notification: INotifiesOnChanges<T> exposes a Changed event whose handlers get
 * SequenceChangedEventArgs<T>, and SequenceChangedReason lists the kinds of change.
 */
namespace Apex.Extensibility {
   public interface INotifiesOnChanges<T> { 
      event SequenceChangedEventHandler<T> Changed;
   }

   public delegate void SequenceChangedEventHandler<T>(SequenceChangedEventArgs<T> args);

   public enum SequenceChangedReason {
      ItemAdded,
      ItemDeleted,
      ItemMovedUp,
      ItemMovedDown,
      SequenceDeleted
   }
   
}
