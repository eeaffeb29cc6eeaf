namespace Nordanix.Controls {

   /// <summary>
   /// A dialog that shows the progress of a running task.
   /// </summary>
   public interface IShowProgressDialog {
      /// <summary>
      /// Write-only; sets the text shown by the dialog.
      /// </summary>
      string DisplayTextFast { set; }
      void PerformStep();
      void Show();
      /// <summary>
      /// Declared here so callers can release the dialog through this interface alone.
      /// </summary>
      void Dispose();
   }
}
