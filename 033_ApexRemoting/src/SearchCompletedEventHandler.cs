using System.Collections;
using System.Security.Permissions;

namespace Apex.Remoting
{
    /// <summary>
    /// Fired when a scan done event is fired
    /// </summary>
    public delegate void SearchCompletedEventHandler(ArrayList results);
}
