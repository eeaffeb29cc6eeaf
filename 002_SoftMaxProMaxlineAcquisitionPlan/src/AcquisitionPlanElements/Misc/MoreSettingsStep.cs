/*
 * A plan step for the extra "More Settings" options. Its icon, tooltip and text live in static
 * fields that every instance shares. Its settings object is built only when ApplyInsert runs with
 * the editor view model, so GetSettings returns null until then.
 */
using System.Windows.Media;
using AcquisitionPlanLib;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Properties;
using SoftMaxPro.MaxlineAcquisitionPlanManager.Utilities;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc
{
    internal class MoreSettingsStep : BaseMaxlineStep
    {
        private const string ImageResourceName = "pack://application:,,,/SoftMaxPro.ReadersFlex3SettingComponents;component/Resources/Icon_MoreSettings.png";
        /// <summary>
        /// The display text; this element is shared by every instance.
        /// </summary>
        private const string StepText = "MoreSettings Step";

        private static readonly ImageSource ImageSource = IconProvider.GetOtherThanAcqIcon(ImageResourceName);
        /// <summary>
        /// Static initializers run in textual order, so ImageSource is already loaded when this
        /// shared element is built from it.
        /// </summary>
        private static readonly IAcquisitionPlanElement Element =
            new BaseMaxlineElement(ImageSource, Resources.ToolTipAction, StepText, StepText);

        /// <summary>
        /// Each ApplyInsert replaces this with a new object bound to the view model passed in.
        /// </summary>
        private IStepSettings _pathCheckStepSettings;

        public MoreSettingsStep() : base(Element)
        {
            //No contructor logic
        }

        public override IStepSettings GetSettings()
        {
            return _pathCheckStepSettings;
        }

        public override bool ApplyInsert(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            // The new settings object builds its summary and an ApeMoreSettingsUI for this view
            // model, and insertion is always reported as successful.
            _pathCheckStepSettings = new MoreSettingsStepSettings(settingsPaneViewModel);
            return true;
        }
    }
}
