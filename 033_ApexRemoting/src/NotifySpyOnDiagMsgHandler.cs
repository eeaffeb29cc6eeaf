namespace Apex.Remoting
{
    /// <summary>
    /// Actor handlers, for updating intercepter dialogs
    /// </summary>
    public delegate void NotifySpiesOnDiagMsgHandler(NotificationTypes type, string msg, CommDevice dev);
}
