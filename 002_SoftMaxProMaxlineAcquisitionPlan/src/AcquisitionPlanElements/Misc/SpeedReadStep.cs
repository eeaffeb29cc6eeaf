/*
 * A "SpeedRead" plan step with an icon, tooltip and text held in static fields shared by every
 * instance. Its settings object exists only after ApplyInsert, so GetSettings returns null before
 * then.
 */
using System.Windows.Media;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Properties;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc
{
    internal class SpeedReadStep : BaseMaxlineStep
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Icon_SpeedRead.png";
        private const string StepText = "SpeedRead Step";

        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);
        /// <summary>
        /// The shared element is built once, after ImageSource because of textual initializer
        /// order, and is passed to the base class by every constructor call.
        /// </summary>
        private static readonly IAcquisitionPlanElement Element =
            new BaseMaxlineElement(ImageSource, Resources.ToolTipAction, StepText, StepText);

        /// <summary>
        /// This is null until ApplyInsert runs. Each later insert replaces it.
        /// </summary>
        private IStepSettings _speedReadStepSettings;

        public SpeedReadStep() : base(Element)
        {
            //No contructor logic
        }

        public override IStepSettings GetSettings()
        {
            return _speedReadStepSettings;
        }

        public override bool ApplyInsert(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            // Insertion always succeeds, and each call binds a new settings object to the given
            // view model.
            _speedReadStepSettings = new SpeedReadStepSettings(settingsPaneViewModel);
            return true;
        }
    }
}
