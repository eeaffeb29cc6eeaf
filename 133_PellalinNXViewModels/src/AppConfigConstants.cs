namespace Pellalin.NX.ViewModels
{
    /// <summary>
    /// This class contains constants for the keys in our application's configuration file, app.config.
    /// </summary>
    /// <remarks>
    /// This class itself is marked as internal because we don't want to expose these keys to our library users.
    /// The interface that uses these values can be public however.
    /// </remarks>
    internal static class AppConfigConstants
    {
        /// <summary>
        /// Key whose value must parse as a Boolean; anything else leaves the in-process viewer in
        /// use.
        /// </summary>
        public const string UseExternalWellViewerApplication = "UseExternalWellViewerApplication";
        public const string ExternalWellViewerStartupTimeoutSeconds = "ExternalWellViewerStartupTimeoutSeconds";
        /// <summary>
        /// File name of the viewer program, not a configuration key like the others.
        /// </summary>
        public const string ExternalWellViewerApplicationName = "SoftMaxPro.MiniMax.WellViewer.exe";
    }

    
}
