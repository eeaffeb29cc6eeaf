namespace Apex.Remoting
{
    /// <summary>
    /// Actor handlers, for updating intercepter dialogs
    /// </summary>
    public delegate void MessageReceiverHandler( int responses );
}
