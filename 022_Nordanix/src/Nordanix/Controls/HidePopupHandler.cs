namespace Nordanix.Controls {

   /// <summary>
   /// Delegate method for the HidePopupEventHandler.
   /// </summary>
   public delegate void HidePopupEventHandler(object sender, HidePopupEventArgs e);
}
