using Apex.Device.Methods;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.Utilities;

namespace SoftMaxPro.LMBPlugIn.SettingsViewController
{
    /// <summary>
    /// The comparisons HaveSameSettingsForEntities makes between new settings and the edited ones.
    /// </summary>
    public partial class LMBSettingsPaneViewModel
    {
        /// <summary>
        /// Same technique, as the Paradigm pane compares techniques, and the same kind of read.
        /// </summary>
        private static bool IsSubstrateTechniqueMethodTypeSame(IParadigmSettings settingsNew, ParadigmSettings settings)
        {
            return DetectionMethodUtil.IsSameTechnique(settingsNew.SelectedMethod, settings.SelectedMethod)
                   && settingsNew.ReadType == settings.ReadType;
        }

        /// <summary>
        /// Both detection methods depend on the same cartridges, the test the Paradigm pane uses to
        /// tell whether a method changed.
        /// </summary>
        private static bool IsAuroraTechniqueSettingsSame(IParadigmSettings settingsNew, ParadigmSettings settings)
        {
            return DetectionMethodV2.DependsOnSameCartridges(settingsNew.DetectMethod as DetectionMethodV2, settings.DetectMethod as DetectionMethodV2);
        }
    }
}
