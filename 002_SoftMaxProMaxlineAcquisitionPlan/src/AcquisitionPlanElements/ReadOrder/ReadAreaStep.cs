/*
 * Defines the read-area plan step. It shares one static element with the read-area icon and text,
 * and it creates its settings only on insertion. ApplyInsert replaces them with a new
 * ReadAreaStepSettings bound to the editor view model and always returns true. EachColumnStep
 * creates one of these as its second child.
 */
using System.Windows.Media;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    using Properties;
    /// <summary>
    /// Represents the Read Area Step
    /// </summary>
    internal class ReadAreaStep : BaseMaxlineStep
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Icon_ReadArea_Step.png";
        private const string StepText = "Read Area";

        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);

        private static readonly IAcquisitionPlanElement Element = new BaseMaxlineElement(ImageSource, Resources.ToolTipAction, StepText, StepText);

        /// <summary>
        /// Null until ApplyInsert runs.
        /// </summary>
        private IStepSettings _readAreaStepSettings;

        public ReadAreaStep() : base(Element) { }

        public override IStepSettings GetSettings()
        {
            return _readAreaStepSettings;
        }

        public override bool ApplyInsert(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _readAreaStepSettings = new ReadAreaStepSettings(settingsPaneViewModel);
            return true;
        }
    }
}
