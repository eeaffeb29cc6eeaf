namespace Pellalin.NX.WellViewer
{
    /// <summary>
    /// Texts of the well viewer: tray balloon, dialog titles, the bad-wells notice and the start-up error.
    /// </summary>
    internal static class UserStrings
    {
        internal const string ApplicationTitle = "SoftMax Pro MiniMax Well Viewer";

        internal const string TrayIconNotificationWellViewerStarted = "The well viewer has started.";

        internal const string ErrorDialogTitle = "SoftMax Pro MiniMax Well Viewer Error";

        internal const string Error_Composition = "The well viewer could not load its components.";

        internal const string Information_Title = "SoftMax Pro MiniMax Well Viewer";

        /// <summary>
        /// {0} is the comma-separated list of the wells that could not be opened.
        /// </summary>
        internal const string Information_BadWells = "The images of these wells could not be opened: {0}";
    }
}
