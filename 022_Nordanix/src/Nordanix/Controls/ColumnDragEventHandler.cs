using System.Windows.Forms;

namespace Nordanix.Controls {
   
   /// <summary>
   /// Represents the method that will handle the ColumnDrag event of the AxListView control.
   /// </summary>
   public delegate void ColumnDragEventHandler(object sender, ColumnDragEventArgs e);
}
