/*
 * Layout positions and expand/collapse states, with transitional states, for the drip-drop panel.
 */
using System.Windows.Forms;

namespace Nordanix.Controls {
   public enum DripDropPanelLayout {
      Top,
      Bottom,
      Fill
   }
   public enum DripDropState {
      Collapsed,
      Collapsing,
      Expanded,
      Expanding,
      Invalid
   }
}
