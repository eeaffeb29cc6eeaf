using SoftMaxPro.DocumentExtensions;
using FileSelection = SoftMaxPro.DocumentExtensions.FileSelection;
using SoftMaxPro.Services.Notification;
using System.IO;
using GALRARIX.ExceptionLogging;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// interface to support all interactions with the user.
    /// </summary>
    public interface IUser : ISectionImageProvider
    {
        /// <summary>
        /// Designed to work with save as file dialogs with a callback to application logic.
        /// </summary>
        /// <param name="filterString">the kind of filter for standard windows file dialogs: "Export File (*.txt)|*.txt|All files (*.*)|*.*"</param>
        /// <param name="fileName">explicit parameter to inform caller of name of file.</param>
        /// <param name="initialFileName">optional initial file name for the save dialog.</param>
        /// <param name="initialDirectory">optional initial directory for the save dialog.</param>
        /// <returns>The correct dialog type as a function of the IsEnabled property for graphical or Console.In and console.out based implementations.</returns>
        bool GetSaveFileName(string filterString, out string fileName, string initialFileName = null, string initialDirectory = null);

        /// <summary>
        /// Get a generic file selection for import or export.
        /// </summary>
        /// <param name="initialDirectory">where in the harddrive on which to automatically look for the file.</param>
        /// <param name="filterString">the kind of filter for standard windows file dialogs: "Export File (*.txt)|*.txt|All files (*.*)|*.*"</param>
        /// <returns>the file selection.</returns>
        FileSelection GetFileSelection(string initialDirectory, string filterString);

        /// <summary>
        /// fileAccess tells the dialog whether the file will be read or written.
        /// </summary>
        FileSelection GetProtocolFileName(FileAccess fileAccess);

        /// <summary>
        /// The default directory and file name prefill the dialog.
        /// </summary>
        FileSelection GetDataFileName(FileAccess fileAccess, string defaultDirectoryName, string defaultFileName);

        /// <summary>
        /// Sets the UI cursor for a busy display or turns it off.
        /// </summary>
        void SetWaitVisual(SmpWaitOption smpWaitOption);

        /// <summary>
        /// Many platforms have substantially different implementations of some kind of dialog with multiple inputs.
        /// Given the message parameter the underlying UI will work its best to inform the user through whatever notification method suits the UI type.
        /// </summary>
        /// <param name="smpNotification">message parameter is dependant on the UI type</param>
        /// <returns>confirmed if any method requires a simple dialog with buttons.</returns>
        ConfirmResponse NotifyOrConfirm(NotificationParameters smpNotification);

        /// <summary>
        /// Allow for user input in the form of a note entry.
        /// </summary>
        string GetNoteEntryFromUser(string message, string caption);

        /// <summary>
        /// Displays a smp common code wpf error dialog for SMPCustomException.
        /// </summary>
        /// <param name="exception">Exception to log and display.</param>
        /// <returns>True if the user chose to continue; otherwise, false.</returns>
        bool DisplaySMPCommonErrorDialog(SMPCustomException exception);

        /// <summary>
        /// renames the section.
        /// </summary>
        void Rename(BaseSection baseSection);

        /// <summary>
        /// Gets a resource string by its id.
        /// </summary>
        /// <param name="id">resource id.</param>
        /// <returns>a resource string.</returns>
        string GetResource(string id);

        /// <summary>
        /// True if there is a print request in progress; otherwise, false.
        /// </summary>
        bool IsPrintInProgress { get; }

        /// <summary>
        /// Opens the settings editor for the given section.
        /// </summary>
        void OpenEditSettingsUI(BaseSection baseSection);
    }

    /// <summary>
    /// Wait shows the busy cursor and Normal restores it.
    /// </summary>
    public enum SmpWaitOption
    {
        Wait,
        Normal
    }
}
