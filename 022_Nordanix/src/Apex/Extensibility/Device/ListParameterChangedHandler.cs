/*
 * Delegate type for handlers that receive a sender and a MethodParameter.
 */
using System.Windows.Forms;

namespace Apex.Extensibility.Device {
   public delegate void ListParameterChangedHandler(object sender, MethodParameter par);
}
