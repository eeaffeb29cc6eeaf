using SoftMaxPro.Readers.SettingsViewController;

namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.Misc
{
    /// <summary>
    ///     Represents the header summary for the <see cref="CalibrateStep" /> and
    ///     implements <see cref="BaseMaxlineStepSummary" />
    /// </summary>
    internal class CalibrateStepSettingsSummary : BaseMaxlineStepSummary
    {
        /// <summary>
        ///     Gets the short summary for the calibrate step summary
        /// </summary>
        /// <returns></returns>
        public override string ShortSummary()
        {
            // The header alone describes the step, so the short summary is empty.
            return string.Empty;
        }

        /// <summary>
        ///     Gets the Header for the Calibrate step setting
        /// </summary>
        public override string Header => "Calibrate";
    }
}
