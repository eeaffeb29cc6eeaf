/*
 * Sender-plus-arguments event delegate carrying UpdateEventArgs to its handlers.
 */
using System.Windows.Forms;

namespace Nordanix.Controls {
   public delegate void UpdateEventHandler(object sender, UpdateEventArgs e);
}
