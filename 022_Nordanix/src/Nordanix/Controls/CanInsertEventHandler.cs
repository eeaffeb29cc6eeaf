using System.Windows.Forms;

namespace Nordanix.Controls {

   /// <summary>
   /// Represents the method that will handle the CanInsert event of the AxListView control.
   /// </summary>
   public delegate void CanInsertEventHandler(object sender, ListViewItemCancelEventArgs e);
}
