using System.Windows.Forms;

namespace Nordanix.Controls {

   /// <summary>
   /// Delegate method for the ListViewSize event of the ListView control.
   /// </summary>
   public delegate void ListViewColumnSizeEventHandler(object sender, ListViewColumnSizeEventArgs e);
}
