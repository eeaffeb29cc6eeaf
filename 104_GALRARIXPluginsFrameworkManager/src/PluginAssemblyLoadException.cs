using System;

namespace GALRARIX.PluginsFrameworkManager
{
    /// <summary>
    /// This exception is thrown when the given plugin assembly is not loaded.
    /// </summary>
    [Serializable]
    public class PluginAssemblyLoadException : Exception
    {
        /// <summary>
        /// The constructor of PluginAssemblyLoadException
        /// </summary>
        /// <param name="message">exception message</param>
        public PluginAssemblyLoadException(string message) : base(message)
        {
        }
    }
}
