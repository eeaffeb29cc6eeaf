namespace Pellalin.Analysis.Application
{
    /// <summary>
    /// Texts of the tray host: balloon and message-box titles and the start-up error.
    /// </summary>
    internal static class UserStrings
    {
        internal const string ApplicationTitle = "SoftMax Pro MiniMax Analysis";

        internal const string TrayIconNotificationAcquisitionServiceStarted = "The image acquisition and analysis service has started.";

        internal const string Error_Composition = "The application could not load its components.";
    }
}
