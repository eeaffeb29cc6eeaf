/*
 * Defines the integration-time plan step. It shares one static element (icon and text) across all
 * instances. Its settings object is created only when the step is inserted. GetSettings returns
 * null until ApplyInsert has run, and each ApplyInsert replaces the settings with a new
 * IntegrationStepSettings bound to the given editor view model.
 */
using System.Windows.Media;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode
{
    using Properties;
    /// <summary>
    /// Represents the Integration Time step.
    /// </summary>
    internal class IntegrationStep : BaseMaxlineStep
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Icon_Delay.png";
        private const string StepText = "Integration Time";

        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);

        /// <summary>
        /// Built once from the icon and step text and handed to every IntegrationStep through the
        /// base constructor.
        /// </summary>
        private static readonly IAcquisitionPlanElement Element = new BaseMaxlineElement(ImageSource, Resources.ToolTipAction, StepText, StepText);

        /// <summary>
        /// Null until ApplyInsert is called.
        /// </summary>
        private IStepSettings _integrationStepSettings;

        /// <summary>
        /// Represents the Integration Time step.
        /// </summary>
        public IntegrationStep() : base(Element)
        {
        }

        public override IStepSettings GetSettings()
        {
            return _integrationStepSettings;
        }

        public override bool ApplyInsert(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            _integrationStepSettings = new IntegrationStepSettings(settingsPaneViewModel);
            // Always reports success; construction of the settings object is the only work done.
            return true;
        }
    }
}
