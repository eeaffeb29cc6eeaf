using System.Linq;
using System.Runtime.InteropServices;

namespace Apex.Remoting
{
    /// <summary>
    /// Apex.Remoting.IIntercepterDialog
    /// Interface used when an Intercepter dialog opens.
    /// </summary>
    [ComVisible(false)]
    public partial interface IIntercepterDialog
    {
        /// <summary>
        /// Notified when a message arrives at the Intercepter dialog
        /// </summary>
        /// <param name="msg">Actual message going from Gimli to PC software or
        /// from PC software to Gimli</param>
        void MessageReceived(string msg);
    }
}
