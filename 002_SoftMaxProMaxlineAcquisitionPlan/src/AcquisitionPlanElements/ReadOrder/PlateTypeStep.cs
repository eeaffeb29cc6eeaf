/*
 * Defines the plate-type plan step. It shares one static element with the plate icon and text, and
 * it has no settings until inserted. ApplyInsert replaces the settings with a new
 * PlateTypeStepSettings bound to the editor view model and always returns true. EachColumnStep
 * creates one of these as its first child.
 */
using System.Windows.Media;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    using Properties;
    /// <summary>
    /// Represents the Plate Type Step
    /// </summary>
    internal class PlateTypeStep : BaseMaxlineStep
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Icon_PlateType_Step.png";
        private const string StepText = "Plate Type";

        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);

        private static readonly IAcquisitionPlanElement Element = new BaseMaxlineElement(ImageSource, Resources.ToolTipAction, StepText, StepText);

        /// <summary>
        /// Null until ApplyInsert runs.
        /// </summary>
        private IStepSettings _plateTypeStepSettings;

        public PlateTypeStep() : base(Element) { }

        public override IStepSettings GetSettings()
        {
            return _plateTypeStepSettings;
        }

        public override bool ApplyInsert(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _plateTypeStepSettings = new PlateTypeStepSettings(settingsPaneViewModel);
            return true;
        }

    }
}
