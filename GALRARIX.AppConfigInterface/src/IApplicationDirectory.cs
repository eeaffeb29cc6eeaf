namespace GALRARIX.AppConfigInterface
{
    /// <summary>
    /// Data and temp folders of the application.
    /// </summary>
    public interface IApplicationDirectory
    {
        string ApplicationDataSubfolderWithVersion { get; }

        string ApplicationDataFolder { get; }

        string ApplicationTempFolder { get; }
    }
}
