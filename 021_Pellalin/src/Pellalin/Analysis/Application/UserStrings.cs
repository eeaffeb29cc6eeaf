namespace Pellalin.Analysis.Application
{
    /// <summary>
    /// Texts of the tray host: balloon and message-box titles and the start-up error.
    /// Each value is its key's own name, as in the parts' resource files.
    /// </summary>
    internal static class UserStrings
    {
        internal const string ApplicationTitle = "ApplicationTitle";

        internal const string TrayIconNotificationAcquisitionServiceStarted = "TrayIconNotificationAcquisitionServiceStarted";

        internal const string Error_Composition = "Error_Composition";
    }
}
