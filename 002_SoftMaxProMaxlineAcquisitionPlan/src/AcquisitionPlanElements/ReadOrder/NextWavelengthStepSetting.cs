/*
 * Holds the next-wavelength settings: no editing control and a fixed summary created with the
 * object. The summary field, though declared last, is initialised before the constructor runs, so
 * MaxlineSummary is never null.
 */
namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    internal class NextWavelengthStepSetting : BaseMaxlineStepSettings
    {
        public override BaseMaxlineStepSummary MaxlineSummary
        {
            get { return _nextWavelengthStepSetting; }
        }

        public override System.Windows.Controls.Control GetSettingsControl()
        {
            return null;
        }

        private readonly BaseMaxlineStepSummary _nextWavelengthStepSetting = new NextWavelengthStepSummary();
    }
}
