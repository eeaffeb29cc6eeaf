/*
 * Extension method that raises a PropertyChanged event with the given sender and property name,
 * and does nothing when no handler is attached.
 */
using System.ComponentModel;

namespace Pellalin.NX.Controls
{
   static class Helpers
   {
      public static void  InvokePropertyChanged( this PropertyChangedEventHandler propertyChanged, object sender, string propertyName )
      {
         var changed = propertyChanged;
         if (changed != null) {
            changed(sender, new PropertyChangedEventArgs(propertyName));
         }
      }
   }
}
