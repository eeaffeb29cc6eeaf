/*
 * Defines the step that closes a per-wavelength loop. It is flagged as an iteration end and,
 * unlike the other steps here, creates its settings object up front. GetSettings therefore never
 * returns null, and ApplyInsert has nothing to do but report true. Its icon and text match
 * EachWavelengthStep.
 */
using System.Windows.Media;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    using Properties;

    /// <summary>
    /// Represents the Next Wavelength Step
    /// </summary>
    internal class NextWavelengthStep : BaseMaxlineStep
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Icon_ReadOrderWavelength.png";
        /// <summary>
        /// Same text as EachWavelengthStep, so both steps display "Each Wavelength".
        /// </summary>
        private const string StepText = "Each Wavelength";

        /// <summary>
        /// Instance field, so each step owns its own settings object from construction.
        /// </summary>
        private readonly IStepSettings _nextWavelengthStepSetting = new NextWavelengthStepSetting();
        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);
        private static readonly IAcquisitionPlanElement Element = new BaseMaxlineElement(ImageSource, Resources.ToolTipAction, StepText, StepText);


        /// <summary>
        /// Initializes a new instance of the <see cref="NextWavelengthStep"/> class.
        /// </summary>
        public NextWavelengthStep() : base(Element)
        {
            IsIterationEnd = true;
        }

        public override IStepSettings GetSettings()
        {
            return _nextWavelengthStepSetting;
        }

        public override bool ApplyInsert(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            // The settings already exist, so insertion changes nothing.
            return true;
        }
    }
}
