namespace SoftMaxPro.Services.Notification
{
    /// <summary>
    /// Answer the user gave to a notification.
    /// </summary>
    public enum ConfirmResponse
    {
        None,
        Confirmed,
        Canceled,
        NotConfirmed,
    }

    /// <summary>
    /// Button sets a notification can offer.
    /// </summary>
    public enum ConfirmationOption
    {
        YesNoCancel,
        OkCancel,
        Ok,
        None,
        Close,
        // Used by the workflow extension (146).
        YesNo,
        // Names the view controller (040) uses.
        Confirm = YesNo + 1,
        OKConfirm,
        Completed,
        // Names the view controller (040) uses.
        Yes = Completed + 1,
        // Names the desktop program (063) uses.
        NotifyDialog = Yes + 1
    }

    //Acceptable values: "Delete", "Rename", "ApplySettings", "CloseDirtyFile", "Read"
    public enum ConfirmationSequence
    {
        Delete,
        Rename,
        ApplySettings,
        CloseDirtyFile,
        Read,
        // Names the view controller (040) uses.
        Yes,
        YesNo,
        Always,
        CancelFirst,
        No,
        NoCancelYes,
        NoFirst,
        OkOnly,
        // Names the view controller (040) uses.
        OkCancel,
        // Names the desktop program (063) uses.
        Single
    };

    /// <summary>
    /// Prompts the user to pick a file or answer a notification.
    /// </summary>
    public interface IUserInteractivity
    {
        FileSelection GetFileSelection(string initialDirectory, string filterString);

        /// <summary>
        /// Returns the user's response to the notification.
        /// </summary>
        ConfirmResponse Notify(NotificationParameters notificationParameters);
    };
}
