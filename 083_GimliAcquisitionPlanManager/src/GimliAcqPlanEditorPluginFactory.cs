using GimliAcquisitionPlanManager;

using GALRARIX.CommonComponents.PluginFramework;

using SoftMaxPro.LMBPlugIn.AcquisitionPlan;

namespace GimliAcquisitionPlanManager
{
    /// <summary>
    /// Category links to the settings pane,
    /// Category instructs to use this provider to create the settings user control and window.
    /// </summary>
    [Plugin(Category = "AcquisitionPlanEditor.GimliReaderSettings")]
    public static class GimliAcqPlanEditorPluginFactory
    {
        /// <summary>
        /// Entry point the plugin framework calls for the category above; each call returns a new
        /// provider.
        /// </summary>
        [PluginFactory(Metadata = "AcquisitionPlanEditor")]
        public static IReaderSettingsEditorProvider Activator()
        {
            return GimliAcqPlanEditorProvider.Generate();
        }
    }

}
