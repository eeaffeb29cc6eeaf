/*
 * Callback that receives one Windows Forms control at a time.
 */
using System.Windows.Forms; 

namespace Utilities
{
  	public delegate void VisitControlHandler(Control control);
}
