/*
 * A path-check plan step whose settings object exists only after the step has been inserted with a
 * settings editor view model. Every instance shares one static toolbox element. Until ApplyInsert
 * runs, GetSettings returns null.
 */
using System.Windows.Media;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Properties;
using Resources = SoftMaxPro.MaxlineAcquisitionPlanManager.Properties.Resources;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc
{
    class PathCheckStep : BaseMaxlineStep
    {
        private const string ImageResourceName = @"pack://application:,,,/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Icon_PathCheck_Step.png";
        private const string StepText = "PathCheck Step";

        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);

        /// <summary>
        /// Built once from the shared icon, so all path-check steps report the same element.
        /// </summary>
        private static readonly IAcquisitionPlanElement Element = new BaseMaxlineElement(ImageSource, Resources.ToolTipAction, "PathCheck Step", "PathCheck Step");

        /// <summary>
        /// Stays null until ApplyInsert assigns it.
        /// </summary>
        private IStepSettings _pathCheckStepSettings;

        public PathCheckStep() : base(Element)
        {
        }

        public override IStepSettings GetSettings()
        {
            return _pathCheckStepSettings;
        }

        /// <summary>
        /// Each insert replaces any earlier settings object with one bound to the given view model.
        /// It always returns true.
        /// </summary>
        public override bool ApplyInsert(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _pathCheckStepSettings = new PathCheckStepSettings(settingsPaneViewModel);
            return true;
        }
    }
}
