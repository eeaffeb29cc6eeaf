/*
 * Defines the step that opens a per-wavelength loop in the plan. It is flagged as an iteration
 * start and shares one static element built from the wavelength icon and text. Its settings exist
 * only after ApplyInsert, which binds a new EachWavelengthStepSettings to the editor view model
 * and reports true. Before that, GetSettings returns null.
 */
using System.Windows.Media;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    using Properties;

    /// <summary>
    /// Represents the Each Wavelength Step
    /// </summary>
    internal class EachWavelengthStep : BaseMaxlineStep
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Icon_ReadOrderWavelength.png";
        private const string StepText = "Each Wavelength";
        
        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);
        private static readonly IAcquisitionPlanElement Element = new BaseMaxlineElement(ImageSource, Resources.ToolTipAction, StepText, StepText);

        /// <summary>
        /// Null until the step is inserted; each insert replaces it.
        /// </summary>
        private EachWavelengthStepSettings _setting;


        /// <summary>
        /// Initializes a new instance of the <see cref="EachWavelengthStep"/> class.
        /// </summary>
        public EachWavelengthStep() : base(Element)
        {
            // Set in the constructor, so the flag holds even before insertion.
            IsIterationStart = true;
        }

        public override IStepSettings GetSettings()
        {
            return _setting;
        }

        public override bool ApplyInsert(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _setting = new EachWavelengthStepSettings(settingsPaneViewModel);
            return true;
        }
    }
}
