namespace GALRARIX.AppConfigInterface
{
    /// <summary>
    /// Version strings of the application.
    /// </summary>
    public interface IApplicationVersion
    {
        string VersionStringWithPoints { get; }

        string ProductVersionString { get; }
    }
}
