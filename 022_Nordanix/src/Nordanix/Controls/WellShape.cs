/*
 * Well outline shapes: Rectangle or Ellipse.
 */
namespace Nordanix.Controls {
   public enum WellShape {
      Rectangle,
      Ellipse,
   }
}
