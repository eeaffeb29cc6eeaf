using System.Runtime.InteropServices;

namespace Apex.Remoting
{
    /// <summary>
    /// intercepter interface
    /// </summary>
    [ComVisible(false)]
    public interface ICommIntercepter
    {
        /// <summary>
        /// send a command to underlying device with the provided answer details
        /// </summary>
        /// <param name="cmd">command</param>
        /// <param name="nrResp">expected responses</param>
        /// <param name="timeOut">timout in ms</param>
        void SendCommand(string cmd, int nrResp, int timeOut);
        /// <summary>
        /// notifies that a dilog is being intercepter
        /// </summary>
        /// <param name="dlg">intercepted dialog</param>
        void DialogOpened(IIntercepterDialog dlg);
        /// <summary>
        /// notifies that a dilog is no longer being intercepter
        /// </summary>
        /// <param name="dlg">intercepted dialog</param>
        void DialogClosed(IIntercepterDialog dlg);
        /// <summary>
        /// check the state of the intercepted port
        /// </summary>
        /// <returns></returns>
        string CheckPortState();        
    }
}
