/*
 * Exposes, through the plugin framework's attributes, one static factory that gives the host a new
 * database-backed IOpenSaveData implementation on each call.
 */
using GALRARIX.CommonComponents.PluginFramework;
using SoftMaxPro;

namespace GALRARIX.LoadSaveDatabaseControl
{
    [Plugin(Category = "GALRARIX.LoadSaveDatabaseControlPlugin")]
    public static class OpenSavePluginsFactory
    {
        [PluginFactory(Metadata = "GALRARIX.LoadSaveDatabaseControlPlugin")]
        public static IOpenSaveData CreateDatabaseBased()
        {
            return new Definitions.OpenSaveDatabaseBased();
        }
    }
}
