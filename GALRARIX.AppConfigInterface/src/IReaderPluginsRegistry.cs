namespace GALRARIX.AppConfigInterface
{
    /// <summary>
    /// Registry key under which the reader plug-ins are listed.
    /// </summary>
    public interface IReaderPluginsRegistry
    {
        string ReaderPluginsRegistryPath { get; }
    }
}
