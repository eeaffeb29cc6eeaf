/*
 * Registers a plugin factory whose Activator hands the acquisition plan editor a reader-settings
 * editor provider. The provider creates either a full editor window or an embeddable settings
 * control, each built around a new manager made by LmbAcquisitionPlanManager.Generate from the
 * supplied paradigm settings.
 */
using GALRARIX.CommonComponents.PluginFramework;

namespace LmbAcquisitionPlanManager
{
    [PluginAttribute(
        Category = "AcquisitionPlanEditor.LmbReaderSettings")]
    public static class LmbAcqPlanEditorPluginFactory
    {
        [PluginFactoryAttribute(
            Metadata = "AcquisitionPlanEditor")]
        public static SoftMaxPro.LMBPlugIn.AcquisitionPlan.IReaderSettingsEditorProvider Activator()
        {
            return LmbAcqPlanEditorProvider.Generate();
        }
    }

    internal class LmbAcqPlanEditorProvider : SoftMaxPro.LMBPlugIn.AcquisitionPlan.IReaderSettingsEditorProvider
    {
        public static SoftMaxPro.LMBPlugIn.AcquisitionPlan.IReaderSettingsEditorProvider Generate()
        {
            return new LmbAcqPlanEditorProvider();
        }
        /// <summary>
        /// The private constructor leaves Generate as the only way to create the provider.
        /// </summary>
        private LmbAcqPlanEditorProvider() { }

        public GALRARIX.SoftMaxPro.CommonWpfLibrary.CustomizableWindow CreateEditorWindow(
            SoftMaxPro.ParadigmPlugIn.IParadigmSettings settings)
        {
            return AcquisitionPlanUI.AcquisitionPlanEditorFactory.CreateEditorWindow(LmbAcquisitionPlanManager.Generate(settings));
        }

        public System.Windows.Controls.UserControl CreateEditorControl(
            SoftMaxPro.ParadigmPlugIn.IParadigmSettings settings)
        {
            return new SettingsUI.AcquisitionPlanSettingsUserControl(LmbAcquisitionPlanManager.Generate(settings));
        }

    }
}
