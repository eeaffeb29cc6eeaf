using GALRARIX.CommonComponents;
using SoftMaxPro.LMBPlugIn.PellalinSystems;

namespace SoftMaxPro.LMBPlugIn.SettingsUI
{
    /// <summary>
    /// Indicates a non-modal way to display a message dialog.  This interface is passed
    /// into each experiment to update the current user dialog with respect to the acquisition, auto focus, or
    /// autofind process when all of those are not modal to get all data at once.
    /// </summary>
    internal interface IMessageDialogNotification
    {
        /// <summary>
        /// The dialog is not modal, so it is driven through these events, not by method calls.
        /// </summary>
        event VoidCommand CancelRequest;
        event VoidCommand Hide;
        event TextNotification Show;
        event TextNotification Error;
        event TextNotification Info;
    }

    /// <summary>
    /// Carries the text to show in the dialog.
    /// </summary>
    public delegate void TextNotification(string message);
}
