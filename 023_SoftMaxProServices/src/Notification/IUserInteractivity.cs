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
        // The workflow extension (146) names a confirming answer Yes.
        Yes = Confirmed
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
        OK = Ok
    }

    //Acceptable values: "Delete", "Rename", "ApplySettings", "CloseDirtyFile", "Read"
    public enum ConfirmationSequence
    {
        Delete,
        Rename,
        ApplySettings,
        CloseDirtyFile,
        Read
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
