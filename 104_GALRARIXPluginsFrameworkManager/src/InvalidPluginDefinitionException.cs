using System;

namespace GALRARIX.PluginsFrameworkManager
{
    /// <summary>
    /// This exception is thrown when attempting to use PluginFactoryCategory without
    /// PluginFactory declared in the type.
    /// </summary>
    [Serializable]
    public class InvalidPluginDefinitionException : Exception
    {
        /// <summary>
        /// Internal, so only this library raises it. The message shows the type through its
        /// ToString.
        /// </summary>
        internal InvalidPluginDefinitionException(Type type)
            : base(string.Format("Plugin of type {0} does not declare any constructor/factory function.  Make sure to declare at least one paramaterless constructor or factory function using PluginFactoryAttribute.", type))
        {
        }
    }
}
