namespace Nordanix.Controls {

   /// <summary>
   /// Delegate method for the ToolTipEventHandler.
   /// </summary>
   public delegate void ToolTipEventHandler(object sender, ToolTipEventArgs e);
}
