using System.Collections.Generic;

namespace SoftMaxPro.ApplicationController.Licensing.Access
{
    /// <summary>
    /// Gxp Plugin Access abstraction for to the Gxp plugin manager
    /// </summary>
    internal interface IGxpPluginAccess
    {
        /// <summary>
        /// Get a list of all available gxp plugins
        /// </summary>
        /// <returns></returns>
        Dictionary<string, string> GetAvailableGxPPlugins();

        /// <summary>
        /// Tries to load an already selected GxP plugin
        /// </summary>
        /// <returns></returns>
        bool TryToLoadGxPDatabaseBasedPlugin();

        /// <summary>
        /// Tries to load an already selected or default GxP plugin
        /// </summary>
        /// <returns></returns>
        bool TryToLoadDefaultGxPPlugin();

        /// <summary>
        ///     Selects the GxPDatabaseBasedPlugin
        /// </summary>
        /// <returns></returns>
        bool SelectDatabaseBasedPlugin();

        /// <summary>
        ///     Selects the default GxP plugin
        /// </summary>
        /// <returns></returns>
        bool SelectDefaultPlugin();
    }
}
