namespace GALRARIX.PluginsFrameworkManager.Helpers
{
    /// <summary>
    /// A plugin factory together with the assembly and member it was discovered on. Covariant, so
    /// a factory closed over the concrete plugin type serves as one of object or of any base type.
    /// </summary>
    internal interface IPluginFactoryWithAssembly<out T> : IPluginFactory<T>, IPluginAssembly
        where T : class
    {
    }
}
