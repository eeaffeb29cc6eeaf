namespace GALRARIX.AppConfigInterface
{
    /// <summary>
    /// Hands out the application configuration, split by concern.
    /// </summary>
    public interface IAppConfigFactory
    {
        IApplicationVersion GetApplicationVersion();

        IApplicationDirectory GetApplicationDirectory();

        IReaderPluginsRegistry GetReaderPluginsRegistry();

        IApplicationNamedPipes GetApplicationNamedPipes();
    }
}
