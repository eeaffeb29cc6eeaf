/*
 * Registers the file-based open/save service with the plugin framework. The factory method returns
 * a new OpenSaveFileBased instance on each call.
 */
using GALRARIX.CommonComponents.PluginFramework;
using SoftMaxPro;

namespace GALRARIX.LoadSaveFilebasedControl
{
    [Plugin(Category = "GALRARIX.LoadSaveFilebasedControlPlugin")]
    public static class OpenSavePluginsFactory
    {
        #region OpenSave Plugin
        [PluginFactory(Metadata = "GALRARIX.LoadSaveFilebasedControlPlugin")]
        public static IOpenSaveData CreateFilebased()
        {
            return new OpenSaveFileBased();
        }
        #endregion OpenSaveFileBasePlugin
    }
}
