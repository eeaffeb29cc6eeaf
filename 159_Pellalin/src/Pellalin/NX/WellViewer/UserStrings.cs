namespace Pellalin.NX.WellViewer
{
    /// <summary>
    /// Texts of the well viewer: tray balloon, dialog titles, the bad-wells notice and the start-up error.
    /// Each value is its key's own name, as in the parts' resource files.
    /// </summary>
    internal static class UserStrings
    {
        internal const string ApplicationTitle = "ApplicationTitle";

        internal const string TrayIconNotificationWellViewerStarted = "TrayIconNotificationWellViewerStarted";

        internal const string ErrorDialogTitle = "ErrorDialogTitle";

        internal const string Error_Composition = "Error_Composition";

        internal const string Information_Title = "Information_Title";

        internal const string Information_BadWells = "Information_BadWells";
    }
}
