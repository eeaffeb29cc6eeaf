/*
 * Callback signature carrying a dialog, a message, an error number, a description and a source.
 */
namespace Apex.Remoting
{
    public delegate void DlgMessageReceivedHandler(CommunicationDialog dlg, string msg, int err, string descr,
                                                   string src);

}
