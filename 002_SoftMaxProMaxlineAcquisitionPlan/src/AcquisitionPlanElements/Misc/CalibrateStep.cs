using AcquisitionPlanLib;
using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc
{
    /// <summary>
    /// Represents the Calibrate step and overrides the <see cref="BaseMaxlineStep"/>
    /// </summary>
    public class CalibrateStep : BaseMaxlineStep
    {
        private CalibrateStepSettings _calibrateStepSettings;

        /// <summary>
        /// Initializes a new instance of <see cref="CalibrateStep"/>.
        /// </summary>
        /// <param name="element"></param>
        public CalibrateStep(CalibrateElement element) : 
            base(element)
        {
            //No contructor logic
        }

        /// <summary>
        /// Returns <see cref="CalibrateStepSettings"/> associated with the step.
        /// </summary>
        /// <returns></returns>
        public override IStepSettings GetSettings()
        {
            return _calibrateStepSettings;
        }

        /// <summary>
        /// Apply settings to the <see cref="CalibrateStep"/>.
        /// </summary>
        /// <param name="settingsPaneViewModel"></param>
        /// <returns></returns>
        public override bool ApplyInsert(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            // A new settings object each time; inserting turns calibration on in the protocol.
            _calibrateStepSettings = new CalibrateStepSettings(settingsPaneViewModel);
            _calibrateStepSettings.EnableCalibration();
            return true;
        }

        /// <summary>
        /// Remove settings from the <see cref="CalibrateStep"/>.
        /// </summary>
        /// <param name="settingsPaneViewModel"></param>
        /// <returns></returns>
        public override bool ApplyRemove(IMaxlineSettingsEditorViewModel settingsPaneViewModel)
        {
            // Removing turns calibration off even if it was on before the step was inserted.
            _calibrateStepSettings = new CalibrateStepSettings(settingsPaneViewModel);
            _calibrateStepSettings.RemoveCalibration();
            return true;
        }
    }
}
