using SoftMaxPro.MaxlineAcquisitionPlanManager.View;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc
{
    /// <summary>
    ///     Represents the Shake plate step and overrides the <see cref="BaseMaxlineStep" />
    /// </summary>
    public class ShakePlateStep : BaseMaxlineStep
    {
        private ShakePlateStepSettings _shakePlateStepSettings;
        private ShakeMode _shakeMode;
        /// <summary>
        /// Initializes an instance of <see cref="ShakePlateStep"/>
        /// </summary>
        /// <param name="element"></param>
        public ShakePlateStep(ShakePlateElement element) :
            base(element)
        {
            //No constructor logic
        }

        /// <summary>
        ///     Initialize the shake mode
        /// </summary>
        /// <param name="shakeMode"></param>
        public void SetShakeMode(ShakeMode shakeMode)
        {
            // This must be called before ApplyInsert or ApplyRemove, because those pass the mode
            // into new settings.
            _shakeMode = shakeMode;
        }

        /// <summary>
        ///     Gets the step settings
        /// </summary>
        /// <returns></returns>
        public override AcquisitionPlanLib.IStepSettings GetSettings()
        {
            return _shakePlateStepSettings;
        }

        /// <summary>
        ///     Apply Insert the settings and enable the shake if applicable
        /// </summary>
        /// <param name="settingsPaneViewModel"></param>
        /// <returns></returns>
        public override bool ApplyInsert(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            // A new settings object each time, built with the mode that is current at insert.
            _shakePlateStepSettings = new ShakePlateStepSettings(settingsPaneViewModel, _shakeMode);
            _shakePlateStepSettings.EnableShake();
            return true;
        }

        /// <summary>
        ///     Apply Remove the settings and disable the shake if applicable.
        /// </summary>
        /// <param name="settingsPaneViewModel"></param>
        /// <returns></returns>
        public override bool ApplyRemove(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            // Removal uses the current mode, so changing it between insert and remove clears a
            // different option.
            _shakePlateStepSettings = new ShakePlateStepSettings(settingsPaneViewModel, _shakeMode);
            _shakePlateStepSettings.RemoveShake();
            return true;
        }
    }
}
