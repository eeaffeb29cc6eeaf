namespace Apex.Remoting
{
    /// <summary>
    /// raised when a dialogs activity change (controller made it active/unactive)
    /// </summary>
    /// <param name="active">the new activity</param>
    public delegate void ActivityChangedHandler(bool active);
}
