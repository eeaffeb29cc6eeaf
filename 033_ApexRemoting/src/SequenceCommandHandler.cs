namespace Apex.Remoting
{
    /// <summary>
    /// Actor handlers, for updating intercepter dialogs
    /// </summary>
    public delegate void SequenceCommandHandler(CommunicationDialog dlg, string cmd);
}
