namespace Nordanix.Utilities {
   /// <summary>
   /// Represents the method that will handle the CheckedChanging event.
   /// </summary>
   public delegate bool CheckedChangingHandler(object sender, System.EventArgs e);
}
