/*
 * Callout sides, numbered 0 to 3 clockwise starting from Left.
 */
using System.Windows.Forms;

namespace Nordanix.Controls {
   public enum CalloutSide {
      Left = 0,
      Top = 1,
      Right = 2,
      Bottom = 3
   }
}
