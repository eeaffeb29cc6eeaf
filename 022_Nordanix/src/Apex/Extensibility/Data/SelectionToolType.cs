/*
 * Selection tool choices, from None to a rectangle sizable in width.
 */
namespace Apex.Extensibility.Data {
   public enum SelectionToolType {
      None, 
      Crosshair, 
      FixedRectangle, 
      SizableRectangle,
      SizableRectangleWidth
   }
}
