using System.Windows.Media;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Properties;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode
{
    /// <summary>
    ///     Represents the SensitivityStep and implements the <see cref="BaseMaxlineStep" />
    /// </summary>
    internal class SensitivityStep : BaseMaxlineStep
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Icon_PmtSettings.png";
        private const string StepText = "PMT & Optics";

        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);
        /// <summary>
        /// One element instance is shared by every sensitivity step.
        /// </summary>
        private static readonly IAcquisitionPlanElement Element = new BaseMaxlineElement(
            ImageSource,
            Resources.ToolTipAction,
            StepText,
            StepText);

        private IStepSettings _pmtAndOpticsStepSettings;

        /// <summary>
        ///     Initializes a new instance of the <see cref="SensitivityStep" /> class.
        /// </summary>
        public SensitivityStep() : base(Element)
        {
            //No contructor logic
        }

        /// <summary>
        ///     Gets the StepSettings
        /// </summary>
        /// <returns></returns>
        public override IStepSettings GetSettings()
        {
            return _pmtAndOpticsStepSettings;
        }

        /// <summary>
        ///     Apply Insert to the given step.
        /// </summary>
        /// <param name="settingsPaneViewModel"></param>
        /// <returns></returns>
        public override bool ApplyInsert(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            // Settings are created on insert; before the first insert GetSettings returns null.
            _pmtAndOpticsStepSettings = new SensitivityStepSettings(settingsPaneViewModel);
            return true;
        }
    }
}
