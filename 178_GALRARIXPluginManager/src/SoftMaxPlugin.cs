namespace GALRARIX.PluginManager
{
    /// <summary>
    /// SoftMaxPlugin.
    /// </summary>
    public enum SoftMaxPlugin
    {
        /// <summary>
        /// Core.
        /// </summary>
        Core = 0,

        /// <summary>
        /// GxPDefault.
        /// </summary>
        GxPDefault = 1,

        /// <summary>
        /// GxPDatabaseBased.
        /// </summary>
        GxPDatabaseBased = 2
    }
}
