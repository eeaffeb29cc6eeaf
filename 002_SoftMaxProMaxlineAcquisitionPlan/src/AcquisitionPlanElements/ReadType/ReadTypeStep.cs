/*
 * Step for a chosen read type. Its settings are null until ApplyInsert asks the element to create
 * them from the editor view model.
 */
using AcquisitionPlanLib;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadType
{
    internal class ReadTypeStep : BaseMaxlineStep
    {
        private readonly IReadTypeElement _readTypeElement;
        private IStepSettings _settings;

        public ReadTypeStep(IReadTypeElement readTypeElement) : base(readTypeElement)
        {
            _readTypeElement = readTypeElement;
        }

        public override IStepSettings GetSettings()
        {
            // Returns null before the first ApplyInsert.
            return _settings;
        }

        public override bool ApplyInsert(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            // Each insert replaces any earlier settings object with a new one.
            _settings = _readTypeElement.GetReadTypeStepSettings(settingsPaneViewModel);
            return true;
        }
    }
}
