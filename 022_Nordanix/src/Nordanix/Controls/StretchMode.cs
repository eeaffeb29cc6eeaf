/*
 * Column stretch options: first, last, an arbitrary one, all, or none.
 */
namespace Nordanix.Controls {
   public enum StretchMode {
      FirstColumn,
      LastColumn,
      ArbitraryColumn,
      AllColumns,
      None
   }
}
