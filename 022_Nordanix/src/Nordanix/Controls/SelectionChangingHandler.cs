namespace Nordanix.Controls {
   /// <summary>
   /// Represents the method that will handle the SelectionChanging event of the TabControlEx control.
   /// </summary>
   public delegate void SelectionChangingEventHandler(object sender, SelectionChangingEventArgs e);
}
