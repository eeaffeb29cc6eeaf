using System.Runtime.Remoting;

namespace Apex.Remoting
{
    /// <summary>
    /// FW update progress handler
    /// </summary>
    /// <param name="dlg">dialog to event</param>
    /// <param name="msg">msg related to event</param>
    /// <param name="percDone">perc of update done, if known</param>
    /// <param name="error">error originating in update, if any</param>
    public delegate void FWUpdateInProgressHandler(CommunicationDialog dlg, string msg, int percDone,
                                                   RemotingException error);

}
