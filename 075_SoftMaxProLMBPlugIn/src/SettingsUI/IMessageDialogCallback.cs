namespace SoftMaxPro.LMBPlugIn.SettingsUI
{
    /// <summary>
    /// The return value tells the sender how the cancel request was handled.
    /// </summary>
    public delegate bool CommandNotification();

    /// <summary>
    /// Implements interface when this is used modally while 
    /// the View Model (IMessageDialogNotification) is always non-modal.
    /// </summary>
    internal interface IMessageDialogCallback
    {
        /// <summary>
        /// Raised when the user asks to cancel while the dialog is shown modally.
        /// </summary>
        event CommandNotification CancelRequest;
    }
}
