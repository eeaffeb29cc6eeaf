using System.Windows.Forms;

namespace Nordanix.Controls {
   /// <summary>
   /// Represents a method that will handle the OnBeforeSize event of the TaskBanner control.
   /// </summary>
   public delegate void SizeEventHandler(object sender, SizeEventArgs e);
}
