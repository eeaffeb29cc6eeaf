/*
 * Provides a summary for the next-wavelength step with the constant text "Wavelength", independent
 * of any settings.
 */
namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadOrder
{
    internal class NextWavelengthStepSummary : BaseMaxlineStepSummary
    {
        public override string ShortSummary()
        {
            UpdateSummary();
            return "Wavelength";
        }

        public override string Header
        {
            get { return "Next Wavelength"; }
        }
    }
}
