/*
 * Summary with header "Spectrum" and short text that is always empty.
 */
namespace SoftMaxPro.MaxlineAcquisitionPlanManager.AcquisitionPlanElements.ReadType
{
    internal class SpectrumStepSummary : BaseMaxlineStepSummary
    {
        public override string ShortSummary()
        {
            UpdateSummary();
            return string.Empty;
        }

        public override string Header => "Spectrum";
    }
}
