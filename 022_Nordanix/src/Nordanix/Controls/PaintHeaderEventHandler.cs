using System.Windows.Forms;

namespace Nordanix.Controls {

   /// <summary>
   /// Delegate method for the paintheader event of the ListView control
   /// </summary>
   public delegate void PaintHeaderEventHandler(object sender, PaintHeaderEventArgs e);
}
