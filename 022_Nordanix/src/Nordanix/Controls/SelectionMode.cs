/*
 * Tells selections made by the user apart from programmatic ones.
 */
namespace Nordanix.Controls {
   public enum SelectionMode {
      User,
      Programmatic
   }
}
