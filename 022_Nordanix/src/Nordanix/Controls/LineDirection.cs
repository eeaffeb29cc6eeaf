/*
 * Line orientations and the two line styles, Simple and Shadow3D.
 */
namespace Nordanix.Controls {
   public enum LineDirection {
      Vertical,
      Horizontal
   }

   public enum LineStyles {
      Simple,
      Shadow3D,
   }
}
