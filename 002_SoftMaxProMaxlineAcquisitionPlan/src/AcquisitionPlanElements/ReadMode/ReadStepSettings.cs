using System.Windows.Controls;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode
{
    /// <summary>
    ///     Implementation of <see cref="IStepSettings" />
    /// </summary>
    internal class ReadStepSettings : BaseMaxlineStepSettings
    {
        private readonly ReadStepSummary _readStepSummary;

        /// <summary>
        ///     Initializes a new copy of SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadMode.ReadStepSettings
        /// </summary>
        /// <param name="settingsPaneViewModel">The <see cref="IMaxlineSettingsEditorViewModel" /> to edit.</param>
        public ReadStepSettings(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            // The summary reads the read mode from the view model each time, so it follows later
            // mode changes.
            _readStepSummary = new ReadStepSummary(settingsPaneViewModel);
        }

        /// <summary>
        ///     Gets the step summary for this step settings object.
        /// </summary>
        public override BaseMaxlineStepSummary MaxlineSummary => _readStepSummary;

        /// <summary>
        ///     Gets the settings control for ReadModeElement
        /// </summary>
        /// <returns></returns>
        public override Control GetSettingsControl()
        {
            // The read step has no panel of its own; its settings are edited through the child
            // steps.
            return null;
        }
    }
}
