using System;

namespace Nordanix.Controls {
   /// <summary>
   /// Delegate method for the SizeToolTipEventHandler.
   /// </summary>
   public delegate void SizeToolTipEventHandler(object sender, SizeToolTipEventArgs e);
}
