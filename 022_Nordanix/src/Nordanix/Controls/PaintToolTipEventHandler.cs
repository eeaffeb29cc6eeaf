using System;
using System.Windows.Forms;

namespace Nordanix.Controls {
   /// <summary>
   /// Delegate method for the PaintToolTipEventHandler.
   /// </summary>
   public delegate void PaintToolTipEventHandler(object sender, PaintToolTipEventArgs e);
}
